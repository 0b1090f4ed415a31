/*
 * Runs one long script of a general user, with no claim code, ordering book bundles for two
 * grades, and checks each screen on the way and then the order the server stored. The school and
 * its bundle books are posted before the run. The output is cut at echoed steps to check the grade
 * choice, the bundle summary, the cart total and the bundle inspection page. The delivery form and
 * the placed order's page and list entry are checked after that.
 */
namespace TalvoTec.Tests;

/// <summary>
/// Bundles: a general user picks a school, its grades and gets each grade's book list as a bundle
/// in the cart, run through the host against the stand-in with the school's and publisher's data posted first.
/// </summary>
public class BundleTests : IClassFixture<HostSession>
{
    /// <summary>
    /// All tests in the class share one HostSession through IClassFixture.
    /// </summary>
    private readonly HostSession session;
    public BundleTests(HostSession session) => this.session = session;

    [Fact]
    public async Task AGeneralUserOrdersTwoGradesBundlesInspectsOneAtCheckoutAndFindsTheOrderListedWithItsBooksAndDate()
    {
        var school = await SchoolData.Post(session.Address);
        // PostBundleBooks adds the books that make up each grade's bundle for this school.
        await SchoolData.PostBundleBooks(session.Address, school);
        // The first NextButton is pressed with no grade chosen and is answered with Ok. Grade 2 B
        // is set to books only and confirmed twice, and Grade 3 A is confirmed twice. The run then
        // goes through the summary, cart, inspection, delivery details and placing the order, and
        // ends on the queued order in Accounts.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("bundle@example.com"),
            "tap book_icon.png", "wait 300", "tap book_bundles.png", "wait 1500", "tap Hill School", "wait 1500", "tap NextButton", "Ok",
            "tap Grade 2 B > Switch", "tap Only Books > RadioButton", "tap Confirm", "tap Confirm",
            "tap Grade 3 A > Switch", "tap Confirm", "tap Confirm", "tap NextButton", "wait 1500",
            "tap Hill School - Grade 2 B", "tap AddToCartButton", "Ok", "wait 300",
            "tap Checkout", "wait 300", "tap Hill School - Grade 3 A > CustomGrid", "wait 300", "tap Back", "wait 1600",
            "tap PlaceOrderButton", "wait 1000",
            "type \"Your Name\" Gina Lee", "type \"Mobile Number\" 03001234567", "type detailsEditor 12 Hill Road, Lahore",
            "tap Confirm Details", "wait 300", "tap PlaceOrderButton", "OK", "OK", "wait 300",
            "tap Accounts", "wait 300", "tap shop_icon.png", "wait 1500", "tap Queued", "wait 1000"]);

        Assert.Contains("== BundleStoryBoardPage \"Bundle Ordering\" (modal)", output);
        Assert.Contains("Label \"Hill School\"", output.Split("> tap book_bundles.png")[1]);
        var grades = output.Split("> tap Hill School")[1];
        Assert.Contains("Label #TitleLabel \"Choose Grades\"", grades);
        Assert.Contains("Label \"Grade 2 B\"", grades);
        // This alert comes from the first NextButton, pressed before any grade is switched on.
        Assert.Contains("[alert] Selection Needed: Please choose a grade before proceeding.", grades);
        Assert.Contains("Label #mainTitleLabel \"Select Bundle Type\"", grades);
        Assert.Contains("Label #mainTitleLabel \"Select the subjects for the books being ordered\"", grades);
        var summary = output.Split("> tap Hill School - Grade 2 B")[1].Split("> tap AddToCartButton")[0];
        Assert.Contains("Label \"Bundle Summary\"", summary);
        Assert.Contains("Label \"Maths Today 2\"", summary);
        // With Only Books chosen for Grade 2 B, Maths Practice 2 is absent from its summary.
        Assert.DoesNotContain("Maths Practice 2", summary);
        Assert.Contains("Label \"Hill School - Grade 3 A\"", summary);
        Assert.Contains("[alert] Bundles Added: Your bundles have been added to cart.", output);
        var cart = output.Split("> tap Checkout")[1].Split("> tap Hill School - Grade 3 A")[0];
        // The cart total covers both bundles, and the same Rs 1600 is expected on the stored
        // order's page.
        Assert.Contains("Label #TotalsLabel \"Rs 1600\"", cart);
        // The inspection page is cut between the tap on the grid of the Grade 3 A cart entry and
        // the Back tap.
        var inspected = output.Split("> tap Hill School - Grade 3 A > CustomGrid")[1].Split("> tap Back")[0];
        Assert.Contains("== BundleDetailsInspectionPage", inspected);
        Assert.Contains("Label #TitleLabel \"Hill School - Grade 3 A\"", inspected);
        Assert.Contains("Label \"Reading Tree 3\"", inspected);
        Assert.Contains("== DeliveryInformationPage \"Delivery Details\"", output);
        Assert.Contains("[alert] Order Success: Order placed successfully.", output);
        var order = output.Split("> tap Queued")[1];
        Assert.Contains("== OrderModelViewPage \"Order Details\"", order);
        Assert.Contains("Label \"Hill School - Grade 2 B\"", order);
        Assert.Contains("Label #TotalsLabel \"Rs 1600\"", order);
        Assert.Contains("Label \"Maths Today 2\"", order);
        Assert.Contains("Label \"Reading Tree 3\"", order);
        // The queued order's page shows no trash can icon.
        Assert.DoesNotContain("trash_can_simple.png", order);
        // The order is expected to carry the day and short month name of the run, both on its page
        // and in the list.
        string day = $"Label #DayLabel \"{DateTime.Now:dd}\"", month = $"Label #MonthLabel \"{DateTime.Now:MMM}\"";
        Assert.Contains(day, order);
        Assert.Contains(month, order);
        var listed = output.Split("> tap shop_icon.png")[1].Split("> tap Queued")[0];
        Assert.Contains(day, listed);
        Assert.Contains(month, listed);
        lock (session.State.Gate)
        {
            // The order is found by its DeliveryInformation starting with the typed name, so
            // orders from other tests in the shared state are ignored.
            var stored = Assert.Single(session.State.Collection("Orders").Values, o => SchoolPortalServer.Json.String(o, "DeliveryInformation")?.StartsWith("Gina Lee") == true);
            var bundles = Assert.IsType<System.Text.Json.Nodes.JsonArray>(SchoolPortalServer.Json.Property(stored, "PurchasableItemsBundle"));
            // Assert.Equal on the sequences also checks the order: Grade 2 B's bundle is stored
            // before Grade 3 A's.
            Assert.Equal(["Hill School - Grade 2 B", "Hill School - Grade 3 A"], bundles.Select(b => SchoolPortalServer.Json.String(b!.AsObject(), "Title")));
        }
    }
}
