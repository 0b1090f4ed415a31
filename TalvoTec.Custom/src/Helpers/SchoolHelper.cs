/*
 * Fetches school lists from the server and derives the distinct schools and branches from grades,
 * filling bound collections through AppHelper.RefreshCollection. It also trims display names that
 * are split on " - " and holds a table of colours with their names.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Shopping;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MauiColor = Microsoft.Maui.Graphics.Color;

namespace TalvoTec.Custom.Helpers
{
    public static class SchoolHelper
    {
        /// <summary>
        /// Returns the response's Object payload, authenticated with the main account's JWT.
        /// </summary>
        public static async Task<List<ListItemDTO>> GetSchoolsList()
            => (await StaticReferences.HttpCommsObject.GetEntity<List<ListItemDTO>>($@"Schools/GetAllSchoolsList", StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).Object;    
        
        /// <summary>
        /// The id is appended to the path, so school 7 requests
        /// Schools/GetAllSchoolGradesWithSubjectList/7.
        /// </summary>
        public static async Task<List<GradeBookShoppingInfoDTO>> GetSchoolsGradesShoppingInfoList(int schoolId)
            => (await StaticReferences.HttpCommsObject.GetEntity<List<GradeBookShoppingInfoDTO>>($@"Schools/GetAllSchoolGradesWithSubjectList/" + schoolId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken)).Object;

        /// <summary>
        /// Keeps the first School instance seen for each distinct id, in order of first appearance;
        /// every grade needs a non-null Branch and School, or the lambdas throw.
        /// </summary>
        public static void GetDistinctSchools(ObservableCollection<School> schoolCollection, List<Grade> grades)
        {
            List<School> selecterSchools = new List<School>();
            foreach (var schoolID in grades.Select(g => g.Branch.School.Id).Distinct())
            {
                selecterSchools.Add(grades.Select(g => g.Branch.School).Where(s => s.Id == schoolID).First());
            }

            AppHelper.RefreshCollection(schoolCollection, selecterSchools, clearBeforeAdding: true);
        }

        /// <summary>
        /// Works like GetDistinctSchools but by branch id, so grades on branches 3, 5 and 3 give
        /// branch 3, then branch 5.
        /// </summary>
        public static void GetDistinctBranches(ObservableCollection<Branch> branchCollection, List<Grade> grades)
        {
            List<Branch> selecterBranches= new List<Branch>();
            foreach (var branchID in grades.Select(g => g.Branch.Id).Distinct())
            {
                selecterBranches.Add(grades.Select(g => g.Branch).Where(b => b.Id == branchID).First());
            }

            AppHelper.RefreshCollection(branchCollection, selecterBranches, clearBeforeAdding: true);
        }

        public static string ConditionSchoolName(string nameIn)
        {
            // RemoveEmptyEntries skips a leading separator, so " - Central School - East" still
            // yields Central School; an empty name leaves no entry, and the indexing throws.
            var rawName = nameIn.Split(new string[] { " - " }, StringSplitOptions.RemoveEmptyEntries)[0];
            // Drops only trailing spaces: the characters are reversed, the leading spaces are
            // skipped, and the rest is reversed back and joined, so "Central School  " becomes
            // "Central School".
            return String.Join("", rawName.Reverse().SkipWhile(n => n == ' ').Reverse());
        }

        public static string ConditionBranchName(string name)
        {
            var separator = "";
            // Takes the text between the first and second " - ", so "Central School - East" gives
            // East; a name without the separator throws IndexOutOfRangeException.
            var valueArray = name.Split(new string[] { " - " }, StringSplitOptions.None)[1];
            // Joining the single string with an empty separator returns it unchanged.
            return String.Join(separator, valueArray);
            
        }

        /// <summary>
        /// Pairs four colours with their display names.
        /// </summary>
        public static Tuple<MauiColor, string>[] ColorsNameTupleArray = {
            Tuple.Create(Colors.Red, "Red"),
            Tuple.Create(Colors.Blue, "Blue"),
            Tuple.Create(Colors.Green, "Green"),
            Tuple.Create(Colors.Yellow, "Yellow")
        };
    }
}
