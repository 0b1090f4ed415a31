/*
 * Shopping and tutoring tests. Each test posts the store's data with PostStore, runs a scripted
 * session on a new device and checks the transcript and the server's stored collections.
 * OrderTwoBooks is shared by two tests, so the second test's manager sees an order placed in that
 * same test. The last two tests check model rules directly without a device.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;
using ModelsSharedProject.DataModels.DTOs;

namespace TalvoTec.Tests;

/// <summary>
/// Shopping (books, checkout with delivery details, orders, the store manager's orders) and the
/// tutor marketplace (search, profile, session request, sessions, the professional profile of
/// first use), run through the host against the stand-in with the store's data posted first.
/// </summary>
public class ShoppingAndTuitionTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public ShoppingAndTuitionTests(HostSession session) => this.session = session;

    /// <summary>
    /// Two books are added and checked out. The first Confirm Details with empty fields raises the
    /// missing-information alert, which Ok answers. The delivery details are then filled in and
    /// confirmed, and the final OKs answer the order alerts.
    /// </summary>
    private static readonly string[] OrderTwoBooks =
    [
        "tap book_icon.png", "wait 300", "tap basket_icon.png", "wait 1500",
        "tap Oxford Mathematics 1 > Add to Cart", "tap English Reader 1 > Add to Cart",
        "tap Checkout", "wait 500", "tap PlaceOrderButton", "wait 1500",
        "tap Confirm Details", "Ok",
        "type \"Your Name\" Gina Lee", "type \"Mobile Number\" 03001234567", "type detailsEditor 12 Hill Road, Lahore",
        "tap Confirm Details", "wait 500", "tap PlaceOrderButton", "OK", "wait 1500", "OK",
    ];

    [Fact]
    public async Task AGeneralUserOrdersTwoBooksWithDeliveryDetailsAndFindsTheOrderListed()
    {
        await SchoolData.PostStore(session.Address);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("buyer@example.com"), .. OrderTwoBooks,
            "tap Accounts", "wait 300", "tap shop_icon.png", "wait 1500", "tap Queued", "wait 1500"]);

        Assert.Contains("== BooksOrderingPage \"Order Books\"", output);
        Assert.Contains("Label #TotalsLabel \"Rs 1450\"", output);
        Assert.Contains("[alert] Missing Information: Please ensure that all fields are correctly filled.", output);
        Assert.Contains("[alert] Order Success: Order placed successfully.", output);
        var orders = output.Split("> tap shop_icon.png")[1];
        Assert.Contains("== OrderRegistrationAndInfoPage \"Order History\"", orders);
        Assert.Contains("Label \"Queued\"", orders);
        var detail = orders.Split("> tap Queued")[1];
        Assert.Contains("== OrderModelViewPage \"Order Details\"", detail);
        // The transcript shows the delivery lines with escaped \n. The stored value at 442 has
        // real newlines and ends with a newline after the address.
        Assert.Contains("Gina Lee\\n03001234567\\n12 Hill Road, Lahore", detail);
        Assert.Contains("Label #StatusLabel \"Queued\"", detail);
        lock (session.State.Gate)
        {
            Assert.Contains(session.State.Collection("Orders").Values,
                o => SchoolPortalServer.Json.String(o, "DeliveryInformation") == "Gina Lee\n03001234567\n12 Hill Road, Lahore\n");
        }
    }

    [Fact]
    public async Task OnlyAPostedStoreManagerHasTheOrdersMenuListingEveryonesOrders()
    {
        // Passing the manager's username gives that account the store-manager role before either
        // device runs.
        await SchoolData.PostStore(session.Address, "manager@example.com");
        var buyer = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("shopper@example.com"), .. OrderTwoBooks]);
        // The "\n" right after Contact Us proves the buyer's menu ends there, with no Orders
        // entry.
        Assert.Contains("Menu: About Us | Contact Us\n", buyer.Split("> Skip For Now")[1]);

        // The manager places no order. The Queued order shown is the one the buyer placed just
        // before.
        var manager = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("manager@example.com"), "tap Orders", "wait 1500"]);
        Assert.Contains("Menu: About Us | Contact Us | Orders", manager);
        var orders = manager.Split("> tap Orders")[1];
        Assert.Contains("== OrderRegistrationAndInfoPage \"Order History\"", orders);
        Assert.Contains("Label \"Queued\"", orders);
    }

    [Fact]
    public async Task ATutorIsFoundOpenedAndAskedForASessionAfterAFullSlotIsRefused()
    {
        await SchoolData.PostStore(session.Address);
        // The 11:00 AM slot is refused as full, and the 02:00 PM request with a message is
        // accepted. Three backs return to the home page, where the sessions list is opened.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("pupil@example.com"),
            "tap search_blue_icon.png", "wait 500", "type SearchBox sara", "tap View Profile", "wait 300",
            "tap Request a Session", "wait 300", "pick TimePicker 11:00 AM", "tap Request Session", "OK",
            "pick TimePicker 02:00 PM", "type MessageEditor Exam practice please", "tap Request Session", "OK", "wait 300",
            "back", "back", "back", "tap online_session.png", "wait 500"]);

        // The search results are taken from between the search text and the View Profile tap, so
        // "sara" must leave exactly one tutor.
        var search = output.Split("> type SearchBox sara")[1].Split("> tap View Profile")[0];
        Assert.Contains("CollectionView #TutorList items(1)", search);
        Assert.Contains("Label \"Sara Ahmed\"", search);
        Assert.Contains("== TutorProfilePage \"Tutor Profile\"", output);
        Assert.Contains("[alert] Unavailable: Please select a valid time slot with availability.", output);
        Assert.Contains("[alert] Success: Your session with Sara Ahmed has been requested!", output);
        var sessions = output.Split("> tap online_session.png")[1];
        Assert.Contains("== MySessionsPage \"My Sessions\"", sessions);
        Assert.Contains("Label \"Introduction to Limits\"", sessions);
    }

    [Fact]
    public async Task FirstUseSetsUpTheProfessionalProfileFromThePostedProfessionsWithTwoPhotosTaken()
    {
        await SchoolData.PostStore(session.Address);
        string[] firstUse = HostSession.FirstUse("tutor@example.com");
        string photo = HostSession.TestFile("photo.png");
        // All of the first-use script except its last step runs, then OK answers the setup alert.
        // The photo path answers each camera prompt. The first ID camera prompt is cancelled and
        // must leave the screen unchanged.
        var output = await session.Run(HostSession.NewDevice(), [.. firstUse[..^1], "OK", "wait 300",
            "tap NextButton", "tap AddProfessionButton", "wait 1000", "pick ProfessionPicker Tutor", "tap NextButton",
            "type \"how many years of experience?\" 5", "type \"rate in Rs.\" 1500", "tap NextButton",
            "type First5IDEntry 12345", "type Middle7IDEntry 1234567", "type Last1IDEntry 1", "tap NextButton",
            "tap CameraButton", photo, "tap NextButton", "tap IDCameraButton", "Cancel", "tap IDCameraButton", photo,
            "tap SubmitButton", "tap ConfirmButton", "wait 1500"]);

        Assert.Contains("[alert] Professional Profile Setup: This section will setup your professional profile.", output);
        Assert.Contains("Button #NextButton \"Next\" (disabled)", output);
        var professions = output.Split("> pick ProfessionPicker Tutor")[1];
        Assert.Contains("Entry \"BSc Mathematics\"", professions);
        Assert.Contains("Entry \"MSc Physics\"", professions);
        Assert.Contains("Label \"Years Of Experience\"", professions.Split("> tap NextButton")[1]);
        Assert.Contains("[camera] Take a photo", output);
        Assert.Contains("Button #SubmitButton \"Submit\" (disabled)", output.Split("> tap CameraButton")[1].Split("> Cancel")[0]);
        Assert.Contains("(screen unchanged)", output.Split("> Cancel")[1].Split("> tap IDCameraButton")[0]);
        // The ID number is the three entries joined together: 12345 + 1234567 + 1 gives
        // 1234512345671.
        Assert.Contains("Label \"ID Number: 1234512345671\"", output.Split("> tap SubmitButton")[1]);
        var home = output.Split("> tap ConfirmButton")[1];
        Assert.Contains("Tutor Connect", home);
        Assert.DoesNotContain("[alert]", home);
        lock (session.State.Gate)
        {
            // Assert.Single fails if no profile, or more than one, has this security number.
            var profile = Assert.Single(session.State.Collection("Professionals").Values, p => SchoolPortalServer.Json.String(p, "SecurityNumber") == "1234512345671");
            // Each photo is an upload of its own, holding the picture taken.
            foreach (var path in new[] { "PersonalPictureSavePath", "IDPictureSavePath" })
            {
                // Each path field holds an upload id as text. It indexes Uploads, and the upload's
                // Url indexes Files, where the stored bytes must equal the photo file.
                var upload = session.State.Uploads[int.Parse(SchoolPortalServer.Json.String(profile, path))];
                Assert.Equal(File.ReadAllBytes(photo), session.State.Files[upload.Url].Bytes);
            }
        }
    }

    [Fact]
    public void DeliveryDetailsNeedAPhoneNumberANameAndAnAddress()
    {
        // The valid case has all three fields set. Each false case breaks one rule: a phone that
        // is not a number, a missing name, a missing address.
        Assert.True(new UserDetailsDto { Name = "Gina Lee", MobileNumber = "03001234567", Address = "12 Hill Road" }.IsModelValid());
        Assert.False(new UserDetailsDto { Name = "Gina Lee", MobileNumber = "call me", Address = "12 Hill Road" }.IsModelValid());
        Assert.False(new UserDetailsDto { MobileNumber = "03001234567", Address = "12 Hill Road" }.IsModelValid());
        Assert.False(new UserDetailsDto { Name = "Gina Lee", MobileNumber = "03001234567" }.IsModelValid());
    }

    [Fact]
    public void ASessionSlotShowsWhatIsLeftOfItsCapacity()
    {
        // Remaining is 2 capacity minus 2 booked, which is 0, and Display adds that count after
        // the label.
        var slot = new TuitionSlot { Label = "11:00 AM", Capacity = 2, Booked = 2 };
        Assert.Equal(0, slot.Remaining);
        Assert.Equal("11:00 AM (0 slots left)", slot.Display);
    }
}
