/*
 * Static helpers used across the app. They fill an observable collection from a list, with an
 * optional pause between items, and pull text out of strings with regular expressions: a title
 * after a number and hyphen, or an 11-character YouTube video ID. They also do week-start and
 * Pakistan-time date math, JSON round-trip cloning, and validation and normalising of emails,
 * names and phone numbers. GetNumberFromVirtualDomain, ConditionPhoneNumber and
 * IsValidPhoneNumberOrEmail all end in IsValidPhoneNumber, so a phone number they accept is 7 to
 * 15 digits with an optional leading plus.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Net.Http.Headers;

namespace ModelsSharedProject.DataModels.Custom.Helpers
{
    public static class AppHelper
    {

        /// <summary>
        /// Clears the target, then adds each item in list order. When delay is non-zero it awaits
        /// that many milliseconds after every add, so a bound view sees items arrive one at a time.
        /// A null list returns before clearing, leaving the collection as it was.
        /// </summary>
        public static async Task RefreshCollection<T>(ObservableCollection<T> collection, List<T> items, bool clearBeforeAdding = true, int delay = 0)
        {
            if (items == null) { return; }
            collection.Clear();
            foreach (T item in items)
            {
                collection.Add(item);
                if(delay != 0)
                {
                    await Task.Delay(delay);
                }
                
            }
        }


        /// <summary>
        /// Returns the text after the first number followed by a hyphen, up to the next slash or
        /// backslash. Any spaces right after the hyphen are kept, because the lookbehind also
        /// matches with zero trailing spaces. For example, '3-Physics/notes' gives 'Physics'. Input
        /// with no number-hyphen pair comes back unchanged.
        /// </summary>
        public static String RemoveStartingNumberAndHyphen(this String inputString)
        {
            // Define the regex pattern to capture everything after the first hyphen
            string pattern = @"(?<=\b\d+\s*-\s*)[^\\/]+";

            // Apply the regex pattern to the input string
            Match match = Regex.Match(inputString, pattern);

            // Check if the pattern is matched
            if (match.Success)
            {
                return match.Value;
            }
            else
            {
                return inputString;
            }
        }

        public static string ExtractYouTubeVideoId(string url)
        {
            if (url == null) return null;
            // Regex to match the YouTube video ID from various URL formats
            var regex = new Regex(@"(?:youtube\.com\/(?:[^\/]+\/.+\/|(?:v|e(?:mbed)?)\/|.*[?&]v=)|youtu\.be\/)([^""&?\/\s]{11})", RegexOptions.IgnoreCase);

            var match = regex.Match(url);

            if (!match.Success)
            {
                return null;
            }

            // The video ID is captured in the first group
            return match.Groups[1].Value;
        }

        public static DateTime GetStartOfWeekFromMonday(DateTime dateTime)
        {
            return GetStartOfWeek(dateTime, DayOfWeek.Monday);
        }

        public static DateTime GetStartOfWeek(DateTime date, DayOfWeek startOfWeek)
        {
            // Calculate the number of days from the start of the week to the current day
            int diff = (7 + (date.DayOfWeek - startOfWeek)) % 7;

            // Calculate the start of the week by subtracting the number of days from the current date
            return date.AddDays(-1 * diff).Date;
        }

        /// <summary>
        /// Deep-copies by serialising with Newtonsoft to JSON and deserialising as T, so T may be a
        /// different type with matching member names. Only what Newtonsoft serialises is carried
        /// over. Reference loops are skipped instead of throwing, so back-references come out
        /// missing in the copy.
        /// </summary>
        public static T CloneObject<T, T2>(T2 objectToClone)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(
                Newtonsoft.Json.JsonConvert.SerializeObject(objectToClone,
                    new Newtonsoft.Json.JsonSerializerSettings
                    {
                        ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
                    }));
        }

        public static bool IsValidEmailAddress(string text)
        {
            if(String.IsNullOrEmpty(text)) { return false; }

            // Addresses on AppConfig.VirtualDomainName plus '.com' are rejected here;
            // GetNumberFromVirtualDomain reads a phone number from that form instead.
            if(text.Contains("@"+AppConfig.VirtualDomainName+".com")) { return false; }

            // The local part may use letters, digits and the listed symbols. The domain is
            // hyphen/alphanumeric labels joined by dots, and no dot is required, so 'a@localhost'
            // passes.
            var regex = new Regex(@"^[a-zA-Z0-9.!#$%&'*+/=?^_`{|}~-]+@[a-zA-Z0-9-]+(?:\.[a-zA-Z0-9-]+)*$");
            return regex.Match(text).Success;
        }

        /// <summary>
        /// Converts DateTime.UtcNow to Pakistan local time. isIANA picks the IANA id 'Asia/Karachi'
        /// over the Windows id. FindSystemTimeZoneById throws TimeZoneNotFoundException if the host
        /// does not know the id it is given.
        /// </summary>
        public static DateTime GetPakistanDateTime(bool isIANA = false)
        {
            TimeZoneInfo centralTimeZone = null;
            if (isIANA)
            {
              centralTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Asia/Karachi");
            } else
            {
                centralTimeZone = TimeZoneInfo.FindSystemTimeZoneById("Pakistan Standard Time");
            }
            // Convert UTC to Pakistan time
            return TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, centralTimeZone);
        }



        /// <summary>
        /// For text on the virtual domain, returns the part before the first '@' if it passes
        /// IsValidPhoneNumber, else null. For example, '03001234567@' followed by that domain gives
        /// '03001234567'.
        /// </summary>
        public static String GetNumberFromVirtualDomain(string numberWithDomain)
        {
            if (!numberWithDomain.Contains("@" + AppConfig.VirtualDomainName + ".com")) { return null; }

            // RemoveEmptyEntries drops an empty part before a leading '@', so index 0 then holds
            // the domain text, which fails the phone check.
            String number = numberWithDomain.Split(new string[] { "@"}, StringSplitOptions.RemoveEmptyEntries)[0];

            if (!IsValidPhoneNumber(number)) { return null; }

            return number;
            
        }

        /// <summary>
        /// Validates the text is phone number or not
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsValidPhoneNumber(string text)
        {
            if (String.IsNullOrEmpty(text)) { return false; }

            // Allows an optional leading '+', then 7 to 15 digits and nothing else. Spaces or
            // hyphens fail, which is why ConditionPhoneNumber strips them first.
            var regex = new Regex(@"^\+?\d{7,15}$");
            return regex.Match(text).Success;
        }

        public static bool IsValidName(string text)
        {
            if (String.IsNullOrEmpty(text)) { return false; }
            // Accepts space-separated words of ASCII letters, and the first word may be a single
            // initial with a dot. 'J. Smith' and 'Mary Ann' pass; double spaces, hyphens,
            // apostrophes and accented letters fail.
            var regex = new Regex(@"^(?:[A-Za-z]\.?|[A-Za-z]+)(?: [A-Za-z]+)*$");
            return regex.Match(text).Success;
        }

        public static String ConditionText(string name)
        {
            return name.Trim();
        }
        
        /// <summary>
        /// Normalises to a local number with a leading 0, returned only if IsValidPhoneNumber
        /// accepts it, else null. For example, '+92 300-1234567' becomes '+923001234567' after
        /// stripping, then takes the '+92' branch and yields '03001234567'.
        /// </summary>
        public static string ConditionPhoneNumber(string numberIn)
        {
            if(numberIn == null) { return numberIn; }

            string numberOut = null;
            string number = numberIn.Replace("-","").Replace(" ","");
            // The branches are tested in order. A '92', '+92' or '0092' prefix is replaced by '0',
            // any other number not starting with 0 gets a '0' prepended, and one already starting
            // with 0 is kept.
            if (number.StartsWith("92"))
            {
                numberOut = "0"+number.Substring(2);
                return IsValidPhoneNumber(numberOut)? numberOut:null;
            }
            else if(number.StartsWith("+92"))
            {
                numberOut = "0" + number.Substring(3);
                return IsValidPhoneNumber(numberOut)? numberOut: null;
            }
            else if(number.StartsWith("0092"))
            {
                numberOut = "0" + number.Substring(4);
                return IsValidPhoneNumber(numberOut)? numberOut : null;
            }
            else if(!number.StartsWith("0"))
            {
                numberOut = "0" + number;
                return IsValidPhoneNumber(numberOut)? numberOut : null;
            } else
            {
                return IsValidPhoneNumber(number)? number: null;
            }
        }



        public static bool IsValidPhoneNumberOrEmail(string text)
        {
            // Email is tested first. Text on the virtual domain fails that test and also fails the
            // phone test, because '@' is not a digit.
            return IsValidEmailAddress(text) || IsValidPhoneNumber(text);
        }
    }
}
