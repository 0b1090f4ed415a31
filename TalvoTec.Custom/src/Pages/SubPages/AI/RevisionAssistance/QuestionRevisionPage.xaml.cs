/*
 * Shows one revision question and grades a spoken answer to it. The recorder in AudioHandler
 * raises a completion event. The handler uploads the recorded file, reads back an integer id, then
 * posts the question, model answer and type with that id and the marks to a grading endpoint. The
 * returned score and missed key points are shown on the page. Back and Next both refuse to move on
 * while a recording is running, and tapping the question reads it aloud with text-to-speech.
 */
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages;
using TalvoTec.Custom.Pages.StoryBoards;
using ModelsSharedProject.DataModels.DTOs.AiAPIObjetcs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace TalvoTec.Custom.Pages.SubPages.AI.RevisionAssistance;

public partial class QuestionRevisionPage : ContentPage , IStoryBoardPage
{

    public string Question { get; set; }
    public string Answer { get; set; }
    public string Reply { get; set; }
    public string QuestionNumber { get; set; }
    public string TotalQuestions { get; set; }
    /// <summary>
    /// Reads the shared AudioHandler path on every get, so it always reflects the latest recording
    /// rather than a value stored on this page.
    /// </summary>
    public string RecordingPath { get { return AudioHandler.RecordedFilePath; } }
    public StoryBoards.GenericStoryBoardPage StoryBoardHostPage { get; set; }
    public View RootView { get ; set; }
    private bool _ReplyCorrectness;

    private string _Score;
    /// <summary>
    /// Only Score raises change notification, because it is the one value set after binding, when
    /// grading finishes asynchronously.
    /// </summary>
    public string Score
    {
        get
        {
            return _Score;
        }
        set
        {
            _Score = value;
            OnPropertyChanged(nameof(Score));
        }
    }
    public string QuestionType { get; set; }

    /// <summary>
    /// Used both in the grading URL and in the displayed score, so a returned score of 7 shows as
    /// "7/10".
    /// </summary>
    public string MarksForThisQuestion { get; set; } = "10";
    private bool IsPlayingAudio;

    public QuestionRevisionPage(string question, string answer, int questionNumber, int totalQuestions, string questionType)
	{
		InitializeComponent();
        QuestionType = questionType;

        Question = cleanUp(question);
        Answer = cleanUp(answer);
        QuestionNumber = questionNumber.ToString();
        TotalQuestions = totalQuestions.ToString();
        RootView = mainGrid;
        // The binding context is assigned after the plain properties are filled, so bindings read
        // their final values even though those properties raise no change notification.
        this.mainGrid.BindingContext = this;

        AudioHandler.InitializeTimer(30000);
        AudioHandler.AudioRecordingComplete += AudioHandler_AudioRecordingComplete;
    }

    private async void AudioHandler_AudioRecordingComplete(object sender, EventArgs e)
    {
        // Contains uses ordinal string equality, so an extension such as ".WAV" does not match,
        // and the handler then does nothing and shows no message.
        var AllowedTypes = new[] { ".mp3", ".mp4", ".mpeg", ".mpga", ".m4a", ".wav", ".webm" };
        var RecodingExtension = Path.GetExtension(AudioHandler.RecordedFilePath);
        // The whole file is read before the extension check, so a missing file throws here even
        // for an unsupported type.
        byte[] File = System.IO.File.ReadAllBytes(AudioHandler.RecordedFilePath);
        if (AllowedTypes.Contains(RecodingExtension))
        {
            mainActivityIndiciator.IsRunning = true;
            // The upload's response body is expected to be a plain integer id that the grading
            // request refers to.
            HttpResponseMessage PostVoiceToStudentResponse = await StaticReferences.HttpCommsObject.PostFile(Path.GetFileName(AudioHandler.RecordedFilePath), File, "Helper/StreamedFileUpload", "TempAI", StaticReferences.DataBase.MainUserInfoAccount!.JWTToken);
            if (PostVoiceToStudentResponse.IsSuccessStatusCode)
            {
                string PostVoiceToStudentResponse2 = await PostVoiceToStudentResponse.Content.ReadAsStringAsync();

                int GUID = -1;
                // If the upload fails or its body is not an integer, no message is shown; only the
                // activity indicator is stopped.
                if (Int32.TryParse(PostVoiceToStudentResponse2, out GUID))
                {

                    // The grading request wraps the single question and answer in one-element
                    // lists, and the URL carries the upload id and the marks.
                    HttpResponseMessage StudentMessage = await StaticReferences.HttpCommsObject.PostEntity<RevisionAssistantReply>(new RevisionAssistantReply()
                    {
                        Questions = new List<string>() { Question },
                        Answers = new List<string>() { Answer },
                        QuestionType = QuestionType
                    }, "AI/" + "API_KEY_PLACEHOLDER" + "/SpeechToTextRevision/" + GUID.ToString() + "/"+ MarksForThisQuestion.ToString(), StaticReferences.DataBase.MainUserInfoAccount!.JWTToken); ;

                    if (StudentMessage.IsSuccessStatusCode)
                    {
                        string VoicePostResponse = await StudentMessage.Content.ReadAsStringAsync();
                        try
                        {
                            RevisionAnswerCheck VoicePostResponseObj = JsonConvert.DeserializeObject<RevisionAnswerCheck>(VoicePostResponse);
                            Score = VoicePostResponseObj.Score.ToString() + "/"+ MarksForThisQuestion.ToString();
                            var Points = VoicePostResponseObj.KeyPointsMissed;
                            // Clearing ItemsSource first makes the list rebuild even when a new
                            // collection is assigned.
                            PointsMissedList.ItemsSource = null;
                            PointsMissedList.ItemsSource = new ObservableCollection<string>(Points);
                            AnswerDetailsPanel.IsVisible = true;
                            // For MCQs and Fill in the Blanks the missed-points panel stays hidden
                            // even if points were returned.
                            if (Points.Count == 0 || QuestionType == "MCQs" || QuestionType == "Fill in the Blanks")
                            {
                                MissedPointsPanel.IsVisible = false;
                            }
                            else
                            {
                                MissedPointsPanel.IsVisible = true;
                            }

                        }
                        catch (Exception) 
                        {
                            await Shell.Current.DisplayAlert("Error", "Could not process voice note correctly.", "Ok");
                        }

                    }
                    else
                    {
                        await Shell.Current.DisplayAlert("Error", "Could not process voice note correctly.", "Ok"); ;
                    }
                }
            }
            mainActivityIndiciator.IsRunning = false;

        }
    }

    private string cleanUp(string input)
    {
        return input;
    }
/// <summary>
/// Returns false while recording so the caller can keep the user on this page.
/// </summary>
public async Task<bool> Back() 
    {
        return await CheckRecordingStatus();
    }
    public async Task<bool> Next()
    {
        return await CheckRecordingStatus();
    }
    public async Task PreLoadData(object Model)
    {
    }
    
    /// <summary>
    /// Shows the alert and returns false while AudioHandler reports a recording in progress;
    /// otherwise returns true with no prompt.
    /// </summary>
    private async Task<bool> CheckRecordingStatus()
    {
        if (AudioHandler.RecordingInProgress)
        {
            await Shell.Current.DisplayAlert("Recording Active",
                "Recording is in progress. Please stop recording before proceeding.", "Ok");
            return false;
        }
        else
        {
            return true;
        }
    }
    private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // The flag drops taps that arrive while the question is still being spoken, so readings
        // never overlap.
        if (IsPlayingAudio)
        {
            return;
        }
        await Animator.SpongeEffect(sender);
        IsPlayingAudio = true;
        // The border is disabled until SpeakAsync completes, then the flag and border are restored
        // together.
        mainBorder.IsEnabled = false;
        await Microsoft.Maui.Media.TextToSpeech.Default.SpeakAsync(Question);
        IsPlayingAudio = false;
        mainBorder.IsEnabled = true;
    }
}
