/*
 * Base class for pages that host a list of item view models. It has a throttled server reload and
 * a PIN gate. SelectedModel reads the first item flagged IsSelected. RefreshCollection allows at
 * most one load per TimeSpanForLoads seconds, while PreLoadData always loads. Subclasses override
 * GetCollectionDataFromServer and VerifyPin. PinPrompt uses DisplayHelper, so that must be set
 * before it is called.
 */
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Interfaces;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TalvoTec.Custom.ViewModels
{
    public abstract class ModelViewHostViewModel : INotificationStatusRegistrationPage
    {
        public ObservableCollection<ListInfoAppViewModel> ModelsCollection { get; set; } = new ObservableCollection<ListInfoAppViewModel>();
        public int? LastModelId { get; set; } = null;
        private static double TimeSpanForLoads = 1;
        /// <summary>
        /// Starts two seconds in the past, which is TimeSpanForLoads + 1, so the first
        /// RefreshCollection passes the throttle.
        /// </summary>
        private DateTime lastCollectionload = DateTime.Now - TimeSpan.FromSeconds(TimeSpanForLoads + 1);
        /// <summary>
        /// A refresh 0.5 s after the last one gives 0.5 &gt; 1, which is false, so it is skipped.
        /// </summary>
        private bool shouldLoadCollection => (DateTime.Now - lastCollectionload) > TimeSpan.FromSeconds(TimeSpanForLoads);
        
        public object SelectedModel
        {
            get
            {
                return ModelsCollection.Where(c => c.IsSelected).FirstOrDefault()?.Model;
            }
        }

        public bool ForceExitOnSuccessfullPin { get; set; }
        public bool RegisterOnSuccessfullPin { get; set; }
        public bool IsPINVerificationRequired { get; set; }
        public bool HasPINBeenVerified { get; set; }
        public virtual string PinVerificationEndPoint { get; set; }
        public virtual string PinQuestion { get; set; } = "Ask a Question";
        public Page DisplayHelper { get; set; }

        /// <summary>
        /// The default ignores pinCode and only reports HasPINBeenVerified, so as constructed it
        /// returns false.
        /// </summary>
        protected virtual async Task<bool> VerifyPin(string pinCode)
        {
            await Task.Delay(1);
            if (!HasPINBeenVerified) return false;
            return true;
        }

        /// <summary>
        /// Skips the throttle check and leaves lastCollectionload unchanged.
        /// </summary>
        public async Task<bool> PreLoadData()
        {
            bool res = await GetCollectionDataFromServer();
            return res;
        }
        public async Task<bool> RefreshCollection()
        {
            bool res;

            if (shouldLoadCollection)
            {
                // The stamp is set before awaiting, so calls made while a slow load is running are
                // also throttled.
                lastCollectionload = DateTime.Now;
                res = await GetCollectionDataFromServer();
            }
            else
            {
                // Here false means the refresh was skipped, not that it failed.
                res = false;
            }

            return res;
        }
        protected virtual async Task<bool> GetCollectionDataFromServer() { await Task.Delay(1); return true; }
        public virtual async Task<bool> PinPrompt()
        {
            ForceExitOnSuccessfullPin = false;

            if (IsPINVerificationRequired)
            {
                // The loop allows at most three prompts. If the third PIN fails and the user
                // chooses to retry, the loop ends and the method falls through to return false.
                for (int i = 0; i < 3; i++)
                {
                    string result = await DisplayHelper.DisplayPromptAsync("PIN Code Required", PinQuestion, "OK", "Cancel");

                    // A null result means the prompt was dismissed, so the user gets no retry
                    // offer.
                    if (result == null || result == "Cancel")
                        return false;

                    if (!(await VerifyPin(result)))
                    {
                        if (await DisplayHelper.DisplayAlert("PIN Failed", "PIN Code is not correct. Try again?", "Yes", "No"))
                        {
                            continue;
                        }
                        else
                        {
                            // Declining a retry also falls through to return false.
                            break;
                        }
                    }

                    return true;
                }

            }
            else
            {
                return true;
            }

            return false;

        }

        protected ModelViewHostViewModel()
        {
        }
    }


}
