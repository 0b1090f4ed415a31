using System.Text.Json.Nodes;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;
using Json = SchoolPortalServer.Json;

namespace TalvoTec.Tests;

/// <summary>
/// Lost property and leave applications, run through the host against the stand-in: a teacher and
/// a parent of the school (SchoolData.Post, PostFamily), each on a device of their own.
/// </summary>
public class LeaveAndLostPropertyTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public LeaveAndLostPropertyTests(HostSession session) => this.session = session;

    private static readonly string[] LostItems = ["tap magnifying_glass.png", "wait 500", "tap lost_item_icon.png", "wait 1000"];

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
        string teacher = HostSession.NewDevice(), parent = HostSession.NewDevice();

        var reported = await session.Run(teacher, [.. HostSession.FirstUse("tara@example.com"), .. HostSession.ClaimCodes(school.TeacherCode), .. LostItems,
            "tap add_icon.png", "wait 800", "type titleEntry Blue water bottle", "type detailsEditor Left in the hall", "tap UploadButton", "OK", "wait 800",
            "tap add_icon.png", "wait 800", "type titleEntry Red scarf", "tap UploadButton", "OK", "wait 800", "back",
            "tap magnifying_glass.png", "wait 500", "tap found_item_icon.png", "wait 1000",
            "tap add_icon.png", "wait 800", "type titleEntry Black umbrella", "tap UploadButton", "OK", "wait 800"]);
        var claimed = await session.Run(parent, [.. HostSession.FirstUse("pam@example.com"), .. HostSession.ClaimCodes(family.ParentCode), .. LostItems,
            "tap Blue water bottle", "wait 800", "tap ClaimDisputeOrResolveButton", "wait 500", "pick mainPicker Sam Shah", "Ok", "wait 800",
            "tap Blue water bottle", "wait 800", "tap ClaimDisputeOrResolveButton", "wait 500", "pick mainPicker Sam Shah", "Ok", "tap BackImage", "wait 800",
            "tap add_icon.png", "wait 800", "pick StudentPicker Lia Shah", "type titleEntry Green lunch box", "tap UploadButton", "OK", "wait 800"]);
        var resolved = await session.Run(teacher, ["wait 1500", .. LostItems, "tap Blue water bottle", "wait 800", "tap ClaimDisputeOrResolveButton", "Ok", "wait 1000"]);

        Assert.Contains("== LostAndFoundRegistrationAndInfoPage \"Lost and Found\"", reported);
        Assert.Contains("Label #mainTitleLabel \"Found Items\"", reported);
        Assert.Contains("Label #DescriptionLabel \"Black umbrella\"", reported.Split("> tap found_item_icon.png")[1]);
        var lostList = claimed.Split("> tap Blue water bottle")[0];
        Assert.Contains("Label #DescriptionLabel \"Red scarf\"", lostList);
        Assert.DoesNotContain("Black umbrella", lostList);
        Assert.Contains("Button #ClaimDisputeOrResolveButton \"Claim\"", claimed);
        Assert.Contains("items: Choose a Student | Sam Shah | Lia Shah", claimed);
        Assert.Contains("[alert] Submission Success: Item claim submitted successfully.", claimed);
        Assert.Contains("[alert] Item Already Claimed: This item has already been claimed against this student.", claimed);
        Assert.Contains("Label #StatusLabel \"Claimed\"", claimed.Split("> tap BackImage")[1]);
        Assert.Contains("Label #DescriptionLabel \"Green lunch box\"", claimed.Split("> tap UploadButton")[^1]);
        Assert.Contains("Button #ClaimDisputeOrResolveButton \"Resolve\"", resolved);
        Assert.Contains("[alert] Submission Success: Item has been resolved successfully.", resolved);
        Assert.DoesNotContain("Blue water bottle", resolved.Split("> Ok")[^1]);

        var items = StoredItems();
        Assert.Contains(("Blue water bottle", (int)LostAndFoundStatus.Resolved, (int)LostAndFoundItemType.Lost, (int?)null), items);
        Assert.Contains(("Black umbrella", (int)LostAndFoundStatus.Open, (int)LostAndFoundItemType.Found, (int?)null), items);
        Assert.Contains(("Green lunch box", (int)LostAndFoundStatus.Open, (int)LostAndFoundItemType.Lost, (int?)family.ChildIds[1]), items);
    }

    [Theory]
    [InlineData(LostAndFoundItemType.Lost, 1)]
    [InlineData(LostAndFoundItemType.Found, 2)]
    public void AnItemTypeTravelsAsAnIndexAndComesBack(LostAndFoundItemType type, int index)
    {
        Assert.Equal(index, type.GetIndexFromItemType());
        Assert.Equal(type, LostAndFoundHelper.GetItemTypeFromIndex(index));
    }

    [Fact]
    public void AnItemShowsItsStudentWhenItNamesOneOrExactlyOneStudentClaimedIt()
    {
        Assert.False(new LostAndFoundDetailDTO().IsStudentNameVisible);
        Assert.True(new LostAndFoundDetailDTO { StudentId = 4 }.IsStudentNameVisible);
        Assert.True(new LostAndFoundDetailDTO { ClaimingStudents = [new StudentInfoDTO()] }.IsGradeNameVisible);
        Assert.False(new LostAndFoundDetailDTO { ClaimingStudents = [new StudentInfoDTO(), new StudentInfoDTO()] }.IsStudentNameVisible);
    }
}
