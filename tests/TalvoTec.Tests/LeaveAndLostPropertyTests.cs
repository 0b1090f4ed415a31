/*
 * Runs lost-property and leave scenarios on separate devices through the shared HostSession, then
 * reads the records the server stored, and adds plain unit checks of the DTO and helper rules
 * those pages use. The device scripts run one after another, so a later run sees what earlier runs
 * posted. A device keeps its sign-in between runs: the teacher's second lost-property run starts
 * without FirstUse or ClaimCodes. Stored records are read under session.State.Gate and filtered or
 * matched by content, because other tests in the class add to the same collections.
 */
using System.Text.Json.Nodes;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LeaveApplication;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;
using Json = SchoolPortalServer.Json;

namespace TalvoTec.Tests;

/// <summary>
/// Lost property and leave applications, run through the host against the stand-in: a teacher and
/// a parent of the school (SchoolData.Post, PostFamily), each on a device of their own.
/// </summary>
public class LeaveAndLostPropertyTests : IClassFixture<HostSession>
{
    /// <summary>
    /// One fixture instance per test class, shared by every test here, so server collections
    /// accumulate across tests.
    /// </summary>
    private readonly HostSession session;
    public LeaveAndLostPropertyTests(HostSession session) => this.session = session;

    /// <summary>
    /// Opens the search menu and then the lost-items list; the waits let each page load before the
    /// next step.
    /// </summary>
    private static readonly string[] LostItems = ["tap magnifying_glass.png", "wait 500", "tap lost_item_icon.png", "wait 1000"];

    /// <summary>
    /// Projects each stored LostAndFounds record into a tuple that Assert.Contains can compare
    /// whole. A missing Status or ItemType reads as 0, while a missing StudentId stays null, so an
    /// item that names no student matches a null in the tuple.
    /// </summary>
    private (string Title, int Status, int ItemType, int? StudentId)[] StoredItems()
    {
        lock (session.State.Gate)
        {
            return session.State.Collection("LostAndFounds").Values
                .Select(r => (Json.String(r, "Title")!, Json.Int(Json.Property(r, "Status")) ?? 0, Json.Int(Json.Property(r, "ItemType")) ?? 0, Json.Int(Json.Property(r, "StudentId")))).ToArray();
        }
    }

    [Fact]
    public async Task ATeacherReportsLostAndFoundItemsAParentClaimsOneOnceAndReportsHerOwnAndTheTeacherResolvesTheClaim()
    {
        var school = await SchoolData.Post(session.Address);
        var family = await SchoolData.PostFamily(session.Address, school);
        // Two new devices, so teacher and parent are separate accounts.
        string teacher = HostSession.NewDevice(), parent = HostSession.NewDevice();

        // The teacher reports two lost items, the bottle with details, goes back and reports one
        // found item.
        var reported = await session.Run(teacher, [.. HostSession.FirstUse("tara@example.com"), .. HostSession.ClaimCodes(school.TeacherCode), .. LostItems,
            "tap add_icon.png", "wait 800", "type titleEntry Blue water bottle", "type detailsEditor Left in the hall", "tap UploadButton", "OK", "wait 800",
            "tap add_icon.png", "wait 800", "type titleEntry Red scarf", "tap UploadButton", "OK", "wait 800", "back",
            "tap magnifying_glass.png", "wait 500", "tap found_item_icon.png", "wait 1000",
            "tap add_icon.png", "wait 800", "type titleEntry Black umbrella", "tap UploadButton", "OK", "wait 800"]);
        // The parent claims the bottle for the first child, then tries again for the same child to
        // raise the already-claimed alert, returns to the list and reports a lost item for the
        // second child.
        var claimed = await session.Run(parent, [.. HostSession.FirstUse("pam@example.com"), .. HostSession.ClaimCodes(family.ParentCode), .. LostItems,
            "tap Blue water bottle", "wait 800", "tap ClaimDisputeOrResolveButton", "wait 500", "pick mainPicker Sam Shah", "Ok", "wait 800",
            "tap Blue water bottle", "wait 800", "tap ClaimDisputeOrResolveButton", "wait 500", "pick mainPicker Sam Shah", "Ok", "tap BackImage", "wait 800",
            "tap add_icon.png", "wait 800", "pick StudentPicker Lia Shah", "type titleEntry Green lunch box", "tap UploadButton", "OK", "wait 800"]);
        // The teacher's device is already signed in, so this run opens the list directly; the
        // claimed bottle now offers Resolve instead of Claim.
        var resolved = await session.Run(teacher, ["wait 3000", .. LostItems, "tap Blue water bottle", "wait 800", "tap ClaimDisputeOrResolveButton", "Ok", "wait 1000"]);

        Assert.Contains("== LostAndFoundRegistrationAndInfoPage \"Lost and Found\"", reported);
        Assert.Contains("Label #mainTitleLabel \"Found Items\"", reported);
        // Only the text after the found-items list is opened, where the umbrella appears.
        Assert.Contains("Label #DescriptionLabel \"Black umbrella\"", reported.Split("> tap found_item_icon.png")[1]);
        // The parent's lost list before any tap: lost items are shown and the found umbrella is
        // not.
        var lostList = claimed.Split("> tap Blue water bottle")[0];
        Assert.Contains("Label #DescriptionLabel \"Red scarf\"", lostList);
        Assert.DoesNotContain("Black umbrella", lostList);
        Assert.Contains("Button #ClaimDisputeOrResolveButton \"Claim\"", claimed);
        Assert.Contains("items: Choose a Student | Sam Shah | Lia Shah", claimed);
        Assert.Contains("[alert] Submission Success: Item claim submitted successfully.", claimed);
        Assert.Contains("[alert] Item Already Claimed: This item has already been claimed against this student.", claimed);
        // After returning, the list shows the bottle's new status.
        Assert.Contains("Label #StatusLabel \"Claimed\"", claimed.Split("> tap BackImage")[1]);
        // The segment after the last upload, where the parent's own item has joined the list.
        Assert.Contains("Label #DescriptionLabel \"Green lunch box\"", claimed.Split("> tap UploadButton")[^1]);
        Assert.Contains("Button #ClaimDisputeOrResolveButton \"Resolve\"", resolved);
        Assert.Contains("[alert] Submission Success: Item has been resolved successfully.", resolved);
        // After the final Ok the resolved bottle drops out of the list.
        Assert.DoesNotContain("Blue water bottle", resolved.Split("> Ok")[^1]);

        // The teacher's items name no student, while the parent's names the second child.
        var items = StoredItems();
        Assert.Contains(("Blue water bottle", (int)LostAndFoundStatus.Resolved, (int)LostAndFoundItemType.Lost, (int?)null), items);
        Assert.Contains(("Black umbrella", (int)LostAndFoundStatus.Open, (int)LostAndFoundItemType.Found, (int?)null), items);
        Assert.Contains(("Green lunch box", (int)LostAndFoundStatus.Open, (int)LostAndFoundItemType.Lost, (int?)family.ChildIds[1]), items);
    }

    [Fact]
    public async Task AParentAppliesForLeaveForEachChildAfterForgettingTheDatesAndTheTeacherFindsThemAndAppliesForHerOwn()
    {
        var school = await SchoolData.Post(session.Address);
        var family = await SchoolData.PostFamily(session.Address, school);
        // Three days a week ahead, in the yyyy-MM-dd form the pickers take, so they stay in the
        // future.
        string day1 = DateTime.Today.AddDays(7).ToString("yyyy-MM-dd"), day2 = DateTime.Today.AddDays(8).ToString("yyyy-MM-dd"), day3 = DateTime.Today.AddDays(9).ToString("yyyy-MM-dd");
        // Applications are grouped by the day they were sent, shown as that day followed by a
        // count in brackets.
        string sent = DateTime.Today.ToString("yyyy-MM-dd");

        // The first upload has no dates, which raises the alert; one date is then picked for the
        // default first child and saved. The second application is for the second child with a
        // two-day range, and the existing list shows one group of 2.
        var parent = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("pam.leave@example.com"), .. HostSession.ClaimCodes(family.ParentCode),
            "tap letter_envelope.png", "Submit New Application", "wait 1000", "type titleEntry Family wedding", "tap UploadButton", "Ok",
            $"pick SingleDatePicker {day1}", "tap Add", "tap UploadButton", "OK", "wait 800",
            "tap letter_envelope.png", "Submit New Application", "wait 1000", "pick StudentPicker Lia Shah", "type titleEntry Dentist",
            "tap DateRangeRadioButton", $"pick StartRangePicker {day2}", $"pick EndRangePicker {day3}", "tap Add", "tap UploadButton", "OK", "wait 800",
            "tap letter_envelope.png", "Existing Applications", "Cancel"]);
        // Student applications are found by sent day, then grade, then numbered student; the
        // teacher then submits her own and finds it under personal applications.
        var teacher = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("tara.leave@example.com"), .. HostSession.ClaimCodes(school.TeacherCode),
            "tap letter_envelope.png", "Existing Student Applications", $"{sent} ( 2 )", "wait 800", "tap Grade 1 A", "2.\tLia Shah", "wait 800", "tap BackImage", "back",
            "tap letter_envelope.png", "Submit New Application", "wait 1000", "type titleEntry Training day", $"pick SingleDatePicker {day1}", "tap Add", "tap UploadButton", "OK", "wait 800",
            "tap letter_envelope.png", "Existing Personal Applications", $"{sent} ( 1 )", "wait 800"]);

        Assert.Contains("== LeaveApplicationModelViewPage \"LeaveApplication Details\"", parent);
        Assert.Contains("items: Sam Shah | Lia Shah", parent);
        Assert.Contains("[alert] Date(s) Needed: Please choose the date(s) for which this leave application is valid for.", parent);
        // Split gives one more part than matches, so the minus one counts exactly two successful
        // saves.
        Assert.Equal(2, parent.Split("[alert] Success: Data updated successfully.").Length - 1);
        Assert.Contains($"answer with: {sent} ( 2 ) | Cancel", parent.Split("> Existing Applications")[1]);

        Assert.Contains("answer with: Submit New Application | Existing Personal Applications | Existing Student Applications | Cancel", teacher);
        var grades = teacher.Split($"> {sent} ( 2 )")[1];
        Assert.Contains("== GradeSelectionForLeaveApplicationPage \"Select Grades\"", grades);
        Assert.Contains("answer with: 1.\tSam Shah | 2.\tLia Shah | Cancel", grades);
        // Only the page opened for the second child, up to leaving it.
        var opened = grades.Split("> 2.\tLia Shah")[1].Split("> tap BackImage")[0];
        Assert.Contains("Label #StatusLabel \"Pending\"", opened);
        Assert.Contains("Label #GradeNameLabel \"Grade 1 A\"", opened);
        Assert.Contains("Entry #reasonEntry \"Dentist\"", opened);
        // The two-day range reaches the page as two dates.
        Assert.Contains("items(2)", opened);
        var own = teacher.Split($"> {sent} ( 1 )")[1];
        Assert.Contains("Entry #reasonEntry \"Training day\"", own);
        Assert.Contains("Label #StatusLabel \"Pending\"", own);

        lock (session.State.Gate)
        {
            // Filters to this family's children, because other tests add to the same collection;
            // ToDictionary would throw if a child had two applications, and here each has one.
            var stored = session.State.Collection("LeaveApplications").Values.Where(l => family.ChildIds.Contains(Json.Int(Json.Property(l, "StudentId")) ?? 0))
                .ToDictionary(l => Json.Int(Json.Property(l, "StudentId"))!.Value, l => Json.String(l, "LeaveDatesString"));
            Assert.Equal(day1, stored[family.ChildIds[0]]);
            // A range is stored as both days joined by '#'.
            Assert.Equal($"{day2}#{day3}", stored[family.ChildIds[1]]);
            // The teacher's own application goes to a separate collection from the students'.
            Assert.Contains(session.State.Collection("StaffLeaveApplications").Values, l => Json.String(l, "Reason") == "Training day" && Json.String(l, "LeaveDatesString") == day1);
        }
    }

    [Fact]
    public void LeaveDatesTravelAsDaysJoinedByHashes()
    {
        // One date carries a time of day, and the two are out of order.
        var application = new LeaveApplicationDetailDTO { LeaveDates = [new DateTime(2026, 3, 2, 15, 0, 0), new DateTime(2026, 3, 1)] };
        // The order is kept and the time dropped, each day written as yyyy-MM-dd and joined by
        // '#'.
        Assert.Equal("2026-03-02#2026-03-01", application.LeaveDatesString);
        Assert.Equal([new DateTime(2026, 3, 2), new DateTime(2026, 3, 1)], application.LeaveDates);
        application.LeaveDates = [];
        // An empty list is stored as null and reads back as an empty list, not null.
        Assert.Null(application.LeaveDatesString);
        Assert.Empty(application.LeaveDates);
    }

    [Theory]
    [InlineData(LostAndFoundItemType.Lost, 1)]
    [InlineData(LostAndFoundItemType.Found, 2)]
    public void AnItemTypeTravelsAsAnIndexAndComesBack(LostAndFoundItemType type, int index)
    {
        // The round trip both ways: Lost is 1 and Found is 2.
        Assert.Equal(index, type.GetIndexFromItemType());
        Assert.Equal(type, LostAndFoundHelper.GetItemTypeFromIndex(index));
    }

    [Fact]
    public void AnItemShowsItsStudentWhenItNamesOneOrExactlyOneStudentClaimedIt()
    {
        // No student and no claims shows no name; a StudentId shows it; one claiming student shows
        // the grade; two claiming students show no name.
        Assert.False(new LostAndFoundDetailDTO().IsStudentNameVisible);
        Assert.True(new LostAndFoundDetailDTO { StudentId = 4 }.IsStudentNameVisible);
        Assert.True(new LostAndFoundDetailDTO { ClaimingStudents = [new StudentInfoDTO()] }.IsGradeNameVisible);
        Assert.False(new LostAndFoundDetailDTO { ClaimingStudents = [new StudentInfoDTO(), new StudentInfoDTO()] }.IsStudentNameVisible);
    }
}
