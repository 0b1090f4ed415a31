/*
 * Puts learning content and tutorial videos on the server so the app has something to read. Both
 * methods register a publisher account with a new, unique email, get a JWT for it and send each
 * record with that token. Any non-success reply throws through EnsureSuccessStatusCode.
 * PostLearning writes one nested grade tree and then gives learning credit to each named scholar.
 * PostTutorials posts one record per video.
 */
using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;

namespace TalvoTec.Tests;

/// <summary>
/// What the learning jobs read and only the real server holds: a publisher's learning content (a
/// grade down to its slides, posted as one LearningGrade tree to LearningGrades) and the users who
/// hold learning credit (Users/ValidateReinforcementScholarRole, by username).
/// </summary>
public static partial class SchoolData
{
    public static async Task PostLearning(string address, params string[] scholars)
    {
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        // The "N" format gives 32 hex digits without hyphens, so every call registers a new
        // account that cannot collide with an earlier one.
        string publisher = $"publisher-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = publisher, Email = publisher, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(publisher, "Office#1")).Token;
        // Add throws on any non-success status, so a failed post stops the test right here.
        async Task Add(string route, object record) => (await comms.PostEntity(record, route, jwt)).EnsureSuccessStatusCode();

        static object Slide(int id, string title, string url, string transcript, bool enabled) =>
            new { Id = id, Title = title, Url = url, Transcript = transcript, IsEnabled = enabled };
        // The fixed ids let the PUT below target grade 9001 again. The tree holds an enabled
        // tutorial with two slides, a disabled tutorial with a disabled slide, a chapter with no
        // series and a subject with no chapters.
        var tree = new
        {
            Id = 9001, Title = "Grade-1", SchoolName = "Hill School", IsEnabled = true,
            LearningSubjects = new object[]
            {
                new
                {
                    Id = 9002, Title = "Mathematics", IsEnabled = true,
                    LearningChapters = new object[] { new
                    {
                        Id = 9003, Title = "1-Numbers", IsEnabled = true,
                        LearningSeries = new[] { new
                        {
                            Id = 9004, Title = "Counting Series", IsEnabled = true,
                            LearningTutorials = new[]
                            {
                                new { Id = 9005, Title = "Counting to Ten", IsEnabled = true, LearningSlides = new[]
                                {
                                    Slide(9006, "One to Five", "slides/count-1.png", "Let us count from one to five.", true),
                                    Slide(9007, "Six to Ten", "slides/count-2.png", "Now six to ten.", true),
                                } },
                                new { Id = 9008, Title = "Counting Backwards", IsEnabled = false, LearningSlides = new[]
                                {
                                    Slide(9009, "Ten to One", "slides/back-1.png", "Ten, nine, eight.", false),
                                } },
                            },
                        } },
                    }, new { Id = 9011, Title = "2-Shapes", IsEnabled = true, LearningSeries = Array.Empty<object>() } },
                },
                new { Id = 9010, Title = "English", IsEnabled = true, LearningChapters = Array.Empty<object>() },
            },
        };
        // A second test on the same stand-in puts the tree back as posted (a POST would add another).
        var putBack = await comms.PutEntity(tree, "LearningGrades/9001", jwt);
        // A 404 means the grade has not been stored yet, so it is posted once. Any other failure
        // throws.
        if (putBack.StatusCode == System.Net.HttpStatusCode.NotFound) await Add("LearningGrades", tree);
        else putBack.EnsureSuccessStatusCode();
        // Each scholar is posted on its own; if no scholars are given, nothing is posted.
        foreach (string scholar in scholars) await Add("Users/ValidateReinforcementScholarRole", new { Username = scholar });
    }

    /// <summary>A publisher's tutorial videos of the app's modules (tiles), posted to Tutorials as {LogicalId, Title, VideoUrl, VideoThumbnailUrl}.</summary>
    public static async Task PostTutorials(string address, params (int Module, string Title, string Url)[] videos)
    {
        // The same address normalisation and fresh publisher account as PostLearning.
        var comms = new HttpComms(address.TrimEnd('/') + "/api/", AuthenticationTypes.VirtualUserRegistrationCode);
        string publisher = $"publisher-{Guid.NewGuid():N}@example.com";
        await comms.RegisterUser(new RegisterBindingModel { Username = publisher, Email = publisher, Password = "Office#1", ConfirmPassword = "Office#1" });
        string jwt = (await comms.GetNewToken(publisher, "Office#1")).Token;
        // The thumbnail URL is built from the module number, so module 3 gets "thumbs/3.png".
        foreach (var (module, title, url) in videos)
            (await comms.PostEntity(new { LogicalId = module, Title = title, VideoUrl = url, VideoThumbnailUrl = $"thumbs/{module}.png" }, "Tutorials", jwt)).EnsureSuccessStatusCode();
    }
}
