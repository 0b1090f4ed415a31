/*
 * Drives the app through the shared HostSession with scripted steps and checks the printed
 * transcript and the server's recorded collections. Each test first posts a school and learning or
 * store data through SchoolData. It then runs FirstUse for the device and, where a role is needed,
 * ClaimCodes, followed by taps, answers and waits. The returned transcript marks each step as a
 * line of "> " followed by the step, so assertions Split on those markers to look only at what one
 * step produced. One HostSession serves the whole class, so each test signs in with its own email
 * on a new device to keep accounts apart.
 */
namespace TalvoTec.Tests;

/// <summary>
/// Learning content (revising a topic down to its slides, an administrator's content settings from
/// grade to slide) and the AI assistants (reached by a store manager with a school role), run
/// through the host against the stand-in with a publisher's content posted first.
/// </summary>
public class LearningAndAiTests : IClassFixture<HostSession>
{
    /// <summary>
    /// xUnit gives every test in the class this same fixture instance, so server state built by one
    /// test is still there for the next; each test posts its own school rather than relying on
    /// that.
    /// </summary>
    private readonly HostSession session;
    public LearningAndAiTests(HostSession session) => this.session = session;

    [Fact]
    public async Task AnAdministratorRevisesATopicToItsSlidesAndSwitchesOnATutorialInTheContentSettings()
    {
        // Claiming this school's AdminCode below gives the device the administrator role;
        // PostLearning is called with the same email the device signs in with.
        var school = await SchoolData.Post(session.Address);
        await SchoolData.PostLearning(session.Address, "head@example.com");
        // English has no revision topics, so it only raises an alert; Mathematics opens chapter
        // 1-Numbers and its only offered topic, and the next arrow moves to the second slide. The
        // settings part then walks grade, subject, chapter, series and topic, ticks Counting
        // Backwards and saves.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("head@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap Learning", "wait 500", "tap puzzle_icon.png", "English", "Ok",
            "tap puzzle_icon.png", "Mathematics", "1-Numbers", "Counting to Ten", "wait 1000", "tap next_arrow.png", "back",
            "tap check_uncheck_pad_icon.png", "wait 1500", "tap Grade-1", "tap Mathematics", "tap 1-Numbers", "tap Counting Series",
            "tap Counting Backwards", "tap Counting Backwards > CheckBox", "tap Save", "Ok"]);

        Assert.Contains("== LearningHomePage \"Learning Centre\"", output);
        // This alert comes from the English choice made first.
        Assert.Contains("[alert] No Topics Found: No topics found for revision for this subject in this class level.", output);
        // Counting Backwards is switched off as posted, so it is not offered.
        Assert.Contains("answer with: Counting to Ten | Cancel", output);
        // The carousel title is the chapter's name without its numeric prefix.
        Assert.Contains("== ImageCarouselPage \"Numbers\"", output);
        // Only the text between the next-arrow tap and back, so the counter seen is the second
        // slide's: 2/2 means the topic has two slides.
        var slides = output.Split("> tap next_arrow.png")[1].Split("> back")[0];
        Assert.Contains("Label #ImageCounter \"2/2\"", slides);
        Assert.Contains("slides/count-2.png", slides);
        // Everything from opening the content settings onward.
        var settings = output.Split("> tap check_uncheck_pad_icon.png")[1];
        Assert.Contains("== LearningContentControlPage \"Content Settings\"", settings);
        Assert.Contains("Label \"Slide Settings\"", settings);
        Assert.Contains("[alert] Saved: Content settings saved.", settings);
        // Reads the recorded collections under the state's Gate lock, so the read does not
        // interleave with writers that take the same lock.
        lock (session.State.Gate)
        {
            // Last() takes the most recent save; its Tutorial and Slide fields are each an object
            // with a single key mapped to true.
            var saved = session.State.Collection("Learning/UpdateContentStatus").Values.Last();
            Assert.Equal("{\"9008\":true}", saved["Tutorial"]!.ToJsonString());
            Assert.Equal("{\"9009\":true}", saved["Slide"]!.ToJsonString());
        }
    }

    [Fact]
    public async Task ASlideAndAChapterUntickedAndSavedInTheContentSettingsAreNoLongerOfferedToRevise()
    {
        var school = await SchoolData.Post(session.Address);
        await SchoolData.PostLearning(session.Address, "untick@example.com");
        // Unticks the 2-Shapes chapter, then opens Counting to Ten and unticks its count-2.png
        // slide, saves, goes back and revises Mathematics again.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("untick@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap Learning", "wait 500", "tap check_uncheck_pad_icon.png", "wait 1500", "tap Grade-1", "tap Mathematics", "tap 2-Shapes > CheckBox",
            "tap 1-Numbers", "tap Counting Series",
            "tap Counting to Ten", "tap count-2.png > CheckBox", "tap Save", "Ok", "back", "wait 500",
            "tap puzzle_icon.png", "Mathematics", "Counting to Ten", "wait 1000"]);

        Assert.Contains("[alert] Saved: Content settings saved.", output);
        // Only 1-Numbers is left in Mathematics, so the topic is taken without asking.
        Assert.DoesNotContain("Choose Topic", output);
        // Only the text after the topic is picked, so the counter and image list are those of the
        // revised topic: 1/1 shows the unticked slide is gone.
        var slides = output.Split("> Counting to Ten")[1];
        Assert.Contains("== ImageCarouselPage \"Numbers\"", slides);
        Assert.Contains("Label #ImageCounter \"1/1\"", slides);
        Assert.DoesNotContain("count-2.png", slides);
    }

    [Fact]
    public async Task AStoreManagerWithASchoolRoleOpensEachAssistantWhichAsksForPhotosFirstAndRevisesFromAPhotoTaken()
    {
        var school = await SchoolData.Post(session.Address);
        // PostStore is given the signing-in email, and the AdminCode claimed below adds the school
        // role.
        await SchoolData.PostStore(session.Address, "coach@example.com");
        // Opens every assistant from the action sheet; Spelling is submitted with no photos to
        // raise the missing-attachments alert. The last revision run cancels one capture, adds two
        // photos, submits, taps mainBorder to hear the answer, leaves with back and Yes, then
        // submits one new photo.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("coach@example.com"), .. HostSession.ClaimCodes(school.AdminCode),
            "tap document_analysis.png", "Detect Spelling + Grammar errors", "tap Submit", "Ok", "back",
            "tap document_analysis.png", "Analyzer an Exam Solution", "back",
            "tap document_analysis.png", "Generate Questions for Revision", "MCQs", "back",
            "tap document_analysis.png", "Guide a Student", "back",
            "tap document_analysis.png", "Generate Questions from Text", "QnA", "back",
            "tap document_analysis.png", "Generate Questions for Revision", "QnA", "tap camera_icon.png", "Cancel",
            "tap camera_icon.png", HostSession.TestFile("photo.png"), "tap camera_icon.png", HostSession.TestFile("rotated.jpg"),
            "tap Submit", "wait 1000", "tap mainBorder", "back", "Yes", "tap camera_icon.png", HostSession.TestFile("photo.png"), "tap Submit", "wait 1000", "tap mainBorder"]);

        Assert.Contains("CustomImageButton #AIAssistantButton", output);
        // Six assistants plus Cancel; Guidance on Academic Writing is listed but never chosen
        // here.
        Assert.Contains("answer with: Detect Spelling + Grammar errors | Analyzer an Exam Solution | Generate Questions for Revision | Guidance on Academic Writing | Guide a Student | Generate Questions from Text | Cancel", output);
        Assert.Contains("== SpellingsAndGrammarPage \"Spelling + Grammar Analyzer\"", output);
        Assert.Contains("[alert] Attachments Missing: Please take one or more photos for the analysis.", output);
        Assert.Contains("== ExamCheckerPage \"Exam Analyzer\"", output);
        Assert.Contains("== RevisionAssistantPage \"Revision Assistant (MCQs)\"", output);
        Assert.Contains("== ExerciseAssistantPage \"Exercise Assistant\"", output);
        Assert.Contains("== TestCreationPage \"Question Generator\"", output);
        // The stand-in's plain answer names what it received: the photos uploaded by the attachments
        // panel, each once (the cancelled capture none, the phone's photo turned upright), then only the new one.
        var question = output.Split("> tap Submit")[^2];
        Assert.Contains("== QuestionRevisionStoryBoardPage \"Revision\"", question);
        // The folder is any number; the names show the resize suffix on both photos and a rotation
        // suffix on the jpg only.
        Assert.Matches(@"\[speaker\] .*VisionRevision/QnA\. Received: Uploads/TempAI/\d+/photo_resized\.png, Uploads/TempAI/\d+/rotated_resized_rotated\.jpg\.", question.Split("> tap mainBorder")[1]);
        // The final answer lists only the new photo, so photos from before leaving with Yes are
        // not sent again.
        Assert.Matches(@"\[speaker\] .*VisionRevision/QnA\. Received: Uploads/TempAI/\d+/photo_resized\.png\.", output.Split("> tap mainBorder")[^1]);
    }

    [Fact]
    public async Task AUserWithoutCreditIsOfferedItAndOneWhoIsNoStoreManagerFindsTheAssistantUnavailable()
    {
        // PostStore gets no email here and no code is claimed, so this user is neither a store
        // manager nor given a school role.
        await SchoolData.PostStore(session.Address);
        // The puzzle icon raises the credit sheet, dismissed with Later; the document icon raises
        // the unavailable alert, closed with Ok.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("newbie@example.com"),
            "tap puzzle_icon.png", "Later", "tap document_analysis.png", "Ok"]);

        // Matched exactly as the app prints it, spelling included.
        Assert.Contains("[action sheet] Insufficent Credit", output);
        Assert.Contains("answer with: Purchase Credit | Later | Cancel", output);
        Assert.Contains("[alert] Unavailable: This module is under development right now", output);
    }

    [Fact]
    public async Task ATileWithTutorialsListsItsVideosToPlayAndATileWithOneVideoPlaysItStraightAway()
    {
        await SchoolData.PostStore(session.Address);
        // The first value of each tuple places the video on a tile: two videos share 8 and one has
        // 20.
        await SchoolData.PostTutorials(session.Address, (8, "Ordering a bundle", "https://www.youtube.com/watch?v=dQw4w9WgXcQ"),
            (8, "Paying for an order", "https://videos.example.com/pay.mp4"), (20, "Your order history", "https://youtu.be/abcdefghijk"));
        // Opens the first tile's list, plays each video and returns, then opens the Accounts page,
        // whose tile has a single video.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("viewer@example.com"), "wait 1500",
            "tap (tutorial)", "wait 500", "tap Paying for an order", "tap Back", "tap Ordering a bundle", "tap Back", "back",
            "tap Accounts", "wait 500", "tap (tutorial)", "wait 500"]);

        // The home page as printed before any tutorial tap; a Split into 2 parts means the
        // tutorial label appears exactly once there.
        var home = output.Split("> wait 1500")[1].Split("> tap (tutorial)")[0];
        Assert.Equal(2, home.Split("Label #mainTutorialLabel \"(tutorial)\"").Length);
        // Everything after the first tutorial tap, which starts with the video list.
        var list = output.Split("> tap (tutorial)")[1];
        Assert.Contains("== VideoListPage \"Tutorials\"", list);
        Assert.Contains("Label #mainTitleLabel \"Tutorials for Order\\nBooks\"", list);
        Assert.Contains("Label \"Ordering a bundle\"", list);
        Assert.Contains("Image thumbs/8.png", list);
        // A link that is not YouTube is played as given in the WebView.
        var played = output.Split("> tap Paying for an order")[1].Split("> tap Back")[0];
        Assert.Contains("== VideoPlayPage", played);
        Assert.Contains("Label #videoTitleLabel \"Paying for an order\"", played);
        Assert.Contains("WebView #mainWebView https://videos.example.com/pay.mp4", played);
        // A YouTube link is played through the server's VideoEmbed path with only its video id.
        var embedded = output.Split("> tap Ordering a bundle")[1].Split("> tap Back")[0];
        Assert.Contains("/2d2b8830-ac37-422a-9f65-2bad83a343c0/VideoEmbed/Video/dQw4w9WgXcQ", embedded);
        // After Accounts, the tutorial tap opens the player at once, since that tile has one
        // video.
        var single = output.Split("> tap Accounts")[1].Split("> tap (tutorial)")[1];
        Assert.Contains("== VideoPlayPage", single);
        Assert.Contains("Label #videoTitleLabel \"Your order history\"", single);
        Assert.Contains("/VideoEmbed/Video/abcdefghijk", single);
    }
}

/// <summary>The rule a tutorial video's player rests on: a YouTube link is played through the server's embed page by its video id.</summary>
public class VideoLinkTests
{
    /// <summary>
    /// Covers a watch link, a short link with a query, an embed path, a plain video file link and
    /// null; the last two give no id.
    /// </summary>
    [Theory]
    [InlineData("https://www.youtube.com/watch?v=dQw4w9WgXcQ", "dQw4w9WgXcQ")]
    [InlineData("https://youtu.be/abcdefghijk?t=42", "abcdefghijk")]
    [InlineData("https://www.youtube.com/embed/abcdefghijk", "abcdefghijk")]
    [InlineData("https://videos.example.com/pay.mp4", null)]
    [InlineData(null, null)]
    public void AYouTubeLinkGivesItsVideoIdAndAnyOtherLinkNone(string url, string id) =>
        Assert.Equal(id, ModelsSharedProject.DataModels.Custom.Helpers.AppHelper.ExtractYouTubeVideoId(url));
}
