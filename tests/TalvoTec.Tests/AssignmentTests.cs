/*
 * Drives the app through scripted steps on new devices against the portal server that the shared
 * HostSession runs, then checks the printed transcript and the server's stored records. Each host
 * test posts its own school data, runs a teacher device that sets assignments and sometimes a
 * parent device that reads them. The transcript is cut at the "> step" echoes, so each assertion
 * sees only what followed one step. AssignmentRuleTests checks the DTO and model helpers directly,
 * without the host.
 */
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using Json = SchoolPortalServer.Json;

namespace TalvoTec.Tests;

/// <summary>
/// Assignments run through the host against the stand-in: a teacher sets them for a grade (Upload
/// Assignments, Choose Grade, the + image), a parent reads them (Class Assignments, Choose Student).
/// </summary>
public class AssignmentTests : IClassFixture<HostSession>
{
    /// <summary>
    /// IClassFixture gives every test in the class one HostSession, so stored records build up
    /// across tests; each test filters them by the GradeId it posted itself.
    /// </summary>
    private readonly HostSession session;
    public AssignmentTests(HostSession session) => this.session = session;

    /// <summary>The teacher's Upload Assignments tile, Grade 1 A, then a homework for Mathematics (the grade's first subject).</summary>
    private static readonly string[] MathsHomework =
        ["tap assignment_icon.png", "Grade 1 A", "wait 800", "tap NewAssignmentImage", "wait 800",
         "type HomeworkDetailsEditor Exercise 3.1 questions 1 to 5", "tap UploadButton", "OK", "wait 1500"];

    /// <summary>
    /// The first UploadButton is tapped before any text is typed, so it is refused with the
    /// Instructions Missing alert, dismissed by "Ok". Only the two later uploads succeed.
    /// </summary>
    [Fact]
    public async Task ATeacherSetsTwoAssignmentsForAGradeAfterEmptyInstructionsAreRefusedAndOpensOne()
    {
        var posted = await SchoolData.PostForAssignments(session.Address);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("hw@example.com"), .. HostSession.ClaimCodes(posted.School.TeacherCode),
            "tap assignment_icon.png", "Grade 1 A", "wait 800", "tap NewAssignmentImage", "wait 800", "tap UploadButton", "Ok",
            "type HomeworkDetailsEditor Exercise 3.1 questions 1 to 5", "tap UploadButton", "OK", "wait 1500",
            "tap NewAssignmentImage", "wait 800", "pick SubjectPicker English", "tap CwCheckBox", "type ClassworkDetailsEditor Read chapter 2",
            "type HomeworkDetailsEditor Write a summary", "tap UploadButton", "OK", "wait 1500",
            "tap 2 - Subject(s)", "wait 300", "tap English", "wait 1000"]);

        // Element [1] runs from the first "tap NewAssignmentImage" echo to the second, so it
        // covers both the empty form and the refused upload.
        var form = output.Split("> tap NewAssignmentImage")[1];
        Assert.Contains("== AssignmentModelViewPage \"Assignment Details\"", form);
        Assert.Contains("Label #gradeNameLabel \"Grade 1 A\"", form);
        Assert.Contains("items: Mathematics | English", form);
        Assert.Contains("[alert] Instructions Missing: Please enter valid instructions for at least one assignment type (Homework, Classwork or Test).", form);
        // Splitting on the alert text gives one piece more than its count, so 3 means exactly two
        // successful uploads.
        Assert.Equal(3, output.Split("[alert] Success: Data updated successfully.").Length);
        // The slice stops at "> tap English", so only the list page is checked and the opened
        // assignment is not.
        var listed = output.Split("> tap 2 - Subject(s)")[1].Split("> tap English")[0];
        Assert.Contains("== AssignmentRegistrationAndInfoPage \"Assignments View\"", listed);
        Assert.Contains("Label \"ENGLISH\"", listed);
        Assert.Contains("Label \"MATHEMATICS\"", listed);
        var opened = output.Split("> tap English")[1];
        Assert.Contains("Label #SubjectLabel \"English\"", opened);
        Assert.Contains("Editor #HomeworkDetailsEditor \"Write a summary\"", opened);
        Assert.Contains("Editor #ClassworkDetailsEditor \"Read chapter 2\"", opened);
        // The stored records are read while State.Gate, the lock object the state exposes, is
        // held.
        lock (session.State.Gate)
        {
            var stored = session.State.Collection("Assignments").Values.Where(a => Json.Int(Json.Property(a, "CurrentGradeId")) == posted.GradeId).ToList();
            Assert.Equal(2, stored.Count);
            // Homework, classwork and test are each followed by the separator. The English
            // assignment has no test, so it ends in two separators with nothing between them.
            Assert.Contains(stored, a => Json.String(a, "AllAssignmentDetails") == "Write a summary<|>Read chapter 2<|><|>");
        }
    }

    /// <summary>
    /// A teacher device first sets the MathsHomework steps. A second device then claims the parent
    /// code and reads that assignment.
    /// </summary>
    [Fact]
    public async Task AParentReadsTheAssignmentSetForTheChildsGradeAfterCancellingTheChildChoice()
    {
        var posted = await SchoolData.PostForAssignments(session.Address, "Noor Shah");
        await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("set@example.com"), .. HostSession.ClaimCodes(posted.School.TeacherCode), .. MathsHomework]);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("mum@example.com"), .. HostSession.ClaimCodes(posted.ParentCode),
            "tap assignment_icon.png", "Cancel", "wait 500", "show", "tap assignment_icon.png", "Noor Shah", "wait 1000",
            "tap 1 - Subject(s)", "wait 300", "tap Mathematics", "wait 1000"]);

        // The parent's assignment tile first asks which child to use. Cancelling that choice must
        // leave the parent on ParentHomePage.
        Assert.Contains("[action sheet] Choose Student", output);
        // This piece runs from Cancel up to the second tap on the tile, which is the page the
        // "show" step printed.
        Assert.Contains("== ParentHomePage", output.Split("> Cancel")[1].Split("> tap assignment_icon.png")[0]);
        var listed = output.Split("> Noor Shah")[1].Split("> tap Mathematics")[0];
        Assert.Contains("== AssignmentRegistrationAndInfoPage \"Assignments View\"", listed);
        // A parent's list must lack the image that adds an assignment.
        Assert.DoesNotContain("#NewAssignmentImage", listed);
        Assert.Contains("Label \"MATHEMATICS\"", listed);
        var opened = output.Split("> tap Mathematics")[1];
        Assert.Contains("Label #SubjectLabel \"Mathematics\"", opened);
        // For a parent, the opened homework is a read-only editor with no EditDiscardButton.
        Assert.Contains("Editor #HomeworkDetailsEditor \"Exercise 3.1 questions 1 to 5\" placeholder=\"Enter homework instructions here\" (read-only)", opened);
        Assert.DoesNotContain("#EditDiscardButton", opened);
    }

    /// <summary>
    /// The teacher attaches a photo with the camera icon and note.txt with Image10. They then tick
    /// one lesson in the content tree under puzzleIconImage and save before uploading. The parent
    /// then opens both the English and the Mathematics assignments.
    /// </summary>
    [Fact]
    public async Task AParentOpensTheSlidesATeacherAddedToAnAssignmentAndTheFileAttachedWithItsPhoto()
    {
        var posted = await SchoolData.PostForAssignments(session.Address, "Noor Shah");
        await SchoolData.PostLearning(session.Address, "dad@example.com");
        string teacherDevice = HostSession.NewDevice();
        var teacher = await session.Run(teacherDevice, [.. HostSession.FirstUse("slides@example.com"), .. HostSession.ClaimCodes(posted.School.TeacherCode),
            "tap assignment_icon.png", "Grade 1 A", "wait 800", "tap NewAssignmentImage", "wait 800",
            "type HomeworkDetailsEditor Count the pictures on page 4", "tap camera_icon.png", HostSession.TestFile("photo.png"),
            "tap page_icon.png", "tap Image10", HostSession.TestFile("note.txt"), "tap puzzleIconImage", "wait 1500",
            "tap Grade-1", "tap Mathematics", "tap 1-Numbers", "tap Counting Series", "tap Counting to Ten", "tap Counting to Ten > CheckBox",
            "tap Save", "wait 300", "tap UploadButton", "OK", "wait 1500",
            "tap NewAssignmentImage", "wait 800", "pick SubjectPicker English", "type HomeworkDetailsEditor Read page 2", "tap UploadButton", "OK", "wait 1500"]);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("dad@example.com"), .. HostSession.ClaimCodes(posted.ParentCode),
            "tap assignment_icon.png", "Noor Shah", "wait 1000", "tap 2 - Subject(s)", "wait 300", "tap English", "wait 1000",
            "tap puzzleIconImage", "Ok", "back", "wait 300", "tap Mathematics", "wait 1000",
            "tap mainImage", "wait 1000", "tap note.txt", "wait 1000", "back", "wait 300", "tap puzzleIconImage", "wait 1500", "tap next_arrow.png"]);

        var picked = teacher.Split("> tap Counting Series")[1].Split("> tap Save")[0];
        Assert.Contains("== LearningContentControlPage \"Content Settings\"", picked);
        Assert.Contains("slides/count-2.png", picked);
        // Two successful uploads on the teacher device give three pieces.
        Assert.Equal(3, teacher.Split("[alert] Success: Data updated successfully.").Length);
        var english = output.Split("> tap English")[1].Split("> back")[0];
        // The English assignment has no slides. Its puzzle icon shows gray, and tapping it gives
        // the No Content alert.
        Assert.Contains("Image #puzzleIconImage puzzle_gray_icon.png", english);
        Assert.Contains("[alert] No Content: No learning slides could be found for this assignment", english);
        var maths = output.Split("> tap Mathematics")[1].Split("> tap mainImage")[0];
        Assert.Contains("Label #SubjectLabel \"Mathematics\"", maths);
        Assert.Contains("CustomAttachmentImage #mainImage attachment_icon.png", maths);
        Assert.Contains("Image #puzzleIconImage puzzle_icon.png", maths);
        var attachments = output.Split("> tap mainImage")[1].Split("> back")[0];
        Assert.Contains("== UploadsHandlerPage", attachments);
        // The photo is listed under its stored name with "_resized". The text file is not shown as
        // an image; tapping it gives a [launcher] line ending in its name.
        Assert.Contains("Label \"photo_resized.png\"", attachments);
        Assert.Matches(@"\[launcher\] \S+note\.txt", attachments.Split("> tap note.txt")[1]);
        // Element [2] follows the second tap on puzzleIconImage. The first tap was on the English
        // assignment.
        var slides = output.Split("> tap puzzleIconImage")[2];
        Assert.Contains("== ImageCarouselPage \"Revision\"", slides);
        // Both slides of the chosen lesson show: the counter starts at 1/2 and reads 2/2 after the
        // next arrow.
        Assert.Contains("Label #ImageCounter \"1/2\"", slides);
        Assert.Contains("slides/count-1.png", slides);
        Assert.Contains("[speaker] Let us count from one to five.", slides);
        Assert.Contains("Label #ImageCounter \"2/2\"", slides.Split("> tap next_arrow.png")[1]);
        lock (session.State.Gate)
        {
            var stored = session.State.Collection("Assignments").Values.Where(a => Json.Int(Json.Property(a, "CurrentGradeId")) == posted.GradeId).ToList();
            // The chosen slides are stored as an array of ids on the assignment and are compared
            // by their exact JSON text.
            Assert.Contains(stored, a => Json.Property(a, "LearningSlideIds")?.ToJsonString() == "[9006,9007]");
        }

        // Edits send only the attachments they changed: a text edit keeps both, then one is swapped for a photo.
        string[] openMaths = ["tap 2 - Subject(s)", "wait 300", "tap Mathematics", "wait 1000", "tap EditDiscardButton", "wait 800"];
        // These steps run on teacherDevice without FirstUse or ClaimCodes, so they rely on that
        // device still being set up from the run above.
        var edits = await session.Run(teacherDevice, ["tap assignment_icon.png", "Grade 1 A", "wait 800", .. openMaths,
            "type HomeworkDetailsEditor Count the pictures on page 5", "tap UploadButton", "OK", "wait 1500", .. openMaths,
            "tap mainAttachmentsHandler > mainImage", "wait 800", "tap note.txt > trash_can_simple.png", "tap BackArrow", "wait 300",
            "tap camera_icon.png", HostSession.TestFile("rotated.jpg"), "tap UploadButton", "OK", "wait 1500"]);
        // After the text-only edit, both attachments are still listed.
        var kept = edits.Split("> tap mainAttachmentsHandler > mainImage")[1].Split("> tap note.txt")[0];
        Assert.Contains("Label \"photo_resized.png\"", kept);
        Assert.Contains("Label \"note.txt\"", kept);
        lock (session.State.Gate)
        {
            // The first edit changed the homework text to "page 5", so that prefix picks out
            // exactly this assignment.
            var edited = session.State.Collection("Assignments").Values.Single(a => Json.String(a, "AllAssignmentDetails")?.StartsWith("Count the pictures on page 5") == true);
            // UploadIds are turned into URLs through State.Uploads. That order puts the kept photo
            // first and the new rotated.jpg second, after note.txt was removed.
            var urls = Json.Property(edited, "UploadIds")!.AsArray().Select(i => session.State.Uploads[Json.Int(i)!.Value].Url).ToList();
            Assert.Equal(2, urls.Count);
            Assert.EndsWith("/photo_resized.png", urls[0]);
            Assert.EndsWith("/rotated_resized_rotated.jpg", urls[1]);
        }
    }
}

/// <summary>The rules an assignment's texts and test rest on.</summary>
public class AssignmentRuleTests
{
    /// <summary>
    /// The three instructions are joined into one text with AppConfig.AssignmentSeparator, and that
    /// text is split back into the three fields.
    /// </summary>
    [Fact]
    public void TheThreeInstructionsTravelAsOneTextSplitBackInPlaceWhenOneIsEmpty()
    {
        var sent = new AssignmentDetailDTO { HomeworkDetails = "Write a summary", TestDetails = "Chapter 2" };
        string all = sent.GetAllAssignmentDetails();
        // A separator follows each part, so an empty classwork shows up as two separators in a
        // row.
        Assert.Equal("Write a summary" + AppConfig.AssignmentSeparator + AppConfig.AssignmentSeparator + "Chapter 2" + AppConfig.AssignmentSeparator, all);
        var received = new AssignmentDetailDTO { AllAssignmentDetails = all };
        // Splitting keeps each part in its place: the empty classwork stays "" and "Chapter 2"
        // does not move into ClassworkDetails.
        Assert.Equal(("Write a summary", "", "Chapter 2"), (received.HomeworkDetails, received.ClassworkDetails, received.TestDetails));
    }

    /// <summary>
    /// IsTestPresent is true only with both a TestDateTime and a test part that is not empty. A
    /// missing date, an empty third part or null details each give false.
    /// </summary>
    [Theory]
    [InlineData(true, "hw<|>cw<|>test<|>", true)]
    [InlineData(false, "hw<|>cw<|>test<|>", false)]
    [InlineData(true, "hw<|>cw<|><|>", false)]
    [InlineData(true, null, false)]
    public void AnAssignmentHasATestOnlyWithATestDateAndTestInstructions(bool dated, string details, bool present)
    {
        var assignment = new ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Assignment
        {
            TestDateTime = dated ? new DateTime(2025, 3, 4) : null,
            Details = details?.Replace("<|>", AppConfig.AssignmentSeparator),
        };
        Assert.Equal(present, assignment.IsTestPresent());
    }
}
