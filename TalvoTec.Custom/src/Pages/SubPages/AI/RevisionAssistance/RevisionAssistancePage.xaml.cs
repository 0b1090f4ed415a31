/*
 * Turns a RevisionAssistant's question and answer lists into a vertical story board with one page
 * per pair, numbered from 1. GetPageForStoryBoard is the overridable hook that builds each page.
 * The back button is intercepted to ask for confirmation, delete any recording files the pages
 * hold, and then remove the board from the modal or navigation stack.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.StoryBoards;
using Microsoft.Maui.Controls;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.SubPages.AI.RevisionAssistance
{
    public class QuestionRevisionStoryBoardPage : GenericStoryBoardPage
    {
        public QuestionRevisionStoryBoardPage(RevisionAssistant model, string questionType)
        {
            Title = "Revision";
            RootPageRoute = null; // No fallback route 
            SetMainView(Currentview.Vertical);
            SetExitLabelStatus(true);
            FirstBackButtonVisible = false;
            LastNextButtonVisible = false;

            var pages = new List<IStoryBoardPage>();
            int questionNumber = 1;
            int totalQuestions = model.Questions.Count;

            // Zip pairs by index and stops at the shorter list: with 5 questions and 3 answers
            // only 3 pages are built, each still given a total of 5.
            foreach (var QnApair in model.Questions.Zip(model.Answers, (q, a) => Tuple.Create(q, a)))
            {
                pages.Add(GetPageForStoryBoard(questionNumber, totalQuestions, QnApair, questionType));
                questionNumber++;
            }
            PageCollection = new ObservableCollection<IStoryBoardPage>(pages);
        }
        /// <summary>
        /// The back handler casts every page to QuestionRevisionPage, so an override must return
        /// that type or a subclass of it.
        /// </summary>
        protected virtual IStoryBoardPage GetPageForStoryBoard(int questionNumber, int totalQuestions, Tuple<string, string> QnApair, string questionType)
        {
            return new QuestionRevisionPage(QnApair.Item1, QnApair.Item2, questionNumber, totalQuestions, questionType);
        }
        protected override bool OnBackButtonPressed()
        {
            // Not awaited: returning true stops the default back navigation at once, and the
            // handler pops the page itself only if the user confirms.
            HandleBackPressAsync();
            return true;
        }
        private async void HandleBackPressAsync()
        {
            var tcs = new TaskCompletionSource<bool>();

            bool result = await DisplayAlert("Confirm Exit", "Are you sure you want to leave this page?", "Yes", "No");
            tcs.SetResult(result);
            if (!await tcs.Task) return;
            foreach (var i in PageCollection.Cast<QuestionRevisionPage>())
            {
                try
                {
                    // A failed delete is logged and the loop carries on with the remaining pages.
                    if (i.RecordingPath != null) File.Delete(i.RecordingPath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error deleting file: " + ex.Message);
                }
            }
            if (Shell.Current.Navigation.ModalStack.Contains(this))
            {
                await Shell.Current.Navigation.PopModalAsync();
            }
            else
            {
                await Shell.Current.Navigation.PopAsync();
            }
        }
    }
}
