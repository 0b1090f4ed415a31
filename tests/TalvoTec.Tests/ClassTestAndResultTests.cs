namespace TalvoTec.Tests;

/// <summary>
/// A teacher's class test and result jobs, run through the host against the stand-in, with the
/// school's data and a classroom (SchoolData.PostClassroom) posted first.
/// </summary>
public class ClassTestAndResultTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public ClassTestAndResultTests(HostSession session) => this.session = session;

    [Fact]
    public async Task ATeacherSavesAGradedClassTestAndOpensItsMarksReadOnly()
    {
        var school = await SchoolData.Post(session.Address);
        await SchoolData.PostClassroom(session.Address, school);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("grade@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap test_marking.png", "First Term", "Grade 1 A", "Mathematics", "wait 1000",
            "tap mainAddModelImage", "wait 1000", "type titleEntry 20", "type detailsEditor Chapter 1 quiz", "tap student_hat.png", "wait 1000",
            "type \"Ali Raza > NumericKeyboardEntry\" 17", "type \"Sara Noor > NumericKeyboardEntry\" 25", "Ok", "Ok",
            "type \"Sara Noor > NumericKeyboardEntry\" 12", "tap ConfirmButton", "wait 500",
            "tap SaveUpdateButton", "wait 1500", "OK", "wait 1000", "show", "tap Marked", "wait 1500", "tap student_hat.png", "wait 1000"]);

        var form = output.Split("> tap mainAddModelImage")[1].Split("> tap student_hat.png")[0];
        Assert.Contains("Picker #TestCategoryPicker title=\"\" selected=\"Weekly Test\" items: Weekly Test", form);
        Assert.Contains("Picker #SchoolTermNumberPicker title=\"\" selected=\"First Term\" items: First Term", form);
        // A mark above the test's total is refused.
        Assert.Contains("[alert] Invalid Input: Marks cannot be higher than 20.", output);
        Assert.Contains("[alert] Success: Data updated successfully.", output);
        var list = output.Split("> show")[1];
        Assert.Contains("== ClassTestRegistrationAndInfoPage", list);
        Assert.Contains("Label \"Marked\"", list);

        var opened = output.Split("> tap Marked")[1].Split("> tap student_hat.png")[0];
        Assert.Contains("CustomCrudImage #EditDiscardButton", opened);
        Assert.Contains("Entry \"Weekly Test\" (read-only)", opened);
        Assert.Contains("Editor #detailsEditor \"Chapter 1 quiz\"", opened);
        var marks = output.Split("> tap student_hat.png")[^1];
        Assert.Contains("== StudentClassTestGradingReadOnlyPage", marks);
        Assert.Matches("Label \"Ali Raza\"\\s+Label \"17\"", marks);
        Assert.Matches("Label \"Sara Noor\"\\s+Label \"12\"", marks);
    }
}
