/*
 * Runs accountant and parent fee journeys on the shared HostSession. Each test posts its own
 * school through SchoolData, then runs a device session whose output echoes every command as ">
 * command". It cuts that output at those markers to check the pages and alerts that appear between
 * two steps. Afterwards it reads, under State.Gate, the requests the server recorded, grouped by
 * route. Because the fixture keeps one session and one state for every test in the class, queries
 * filter by the test's own branch or record ids instead of counting everything.
 */
using System.Text.Json.Nodes;
using SchoolPortalServer;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Tests;

/// <summary>
/// The fee jobs of an accountant, run through the host against the stand-in, with the school's
/// master data and an accountant's code posted first (SchoolData.PostForFees).
/// </summary>
public class FeesTests : IClassFixture<HostSession>
{
    /// <summary>
    /// The session is shared by all tests of the class through IClassFixture, so recorded state
    /// builds up from test to test.
    /// </summary>
    private readonly HostSession session;
    public FeesTests(HostSession session) => this.session = session;

    [Fact]
    public async Task AnAccountantSetsTheGradeFeesWhichVoucherGenerationAsksForThenRequestsVouchersForGrades()
    {
        var (school, accountantCode) = await SchoolData.PostForFees(session.Address);
        // The first tap on the voucher tile comes before any fee is set, to bring up the
        // missing-fee alert. Rows [0] and [1] of the fee page are Grade 1 and Grade 2, as the fee
        // assertions below show.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("aziz@example.com"), .. HostSession.ClaimCodes(accountantCode),
            "tap fee_voucher_icon.png", "Ok",
            "tap set_fee_icon.png", "wait 500", "type \"[0] > MonthlyFeeEntry\" 1500", "type \"[1] > MonthlyFeeEntry\" 2000", "tap Save", "Ok", "back",
            "tap fee_voucher_icon.png", "Some Grades", "wait 1000", "tap next_arrow.png", "Ok",
            "tap SelectAllModelsCheckBox", "tap next_arrow.png", "wait 500", "tap SubmitButton", "Ok", "wait 1000"]);

        Assert.Contains("== AccountantHomePage", output);
        // Only the output before the fee page is searched, so the alert must come from the first
        // tile tap and not the later one.
        Assert.Contains("[alert] Status Issue: Please set monthly fee for all grades", output.Split("> tap set_fee_icon.png")[0]);
        var setter = output.Split("> tap set_fee_icon.png")[1].Split("> back")[0];
        Assert.Contains("== FeeSetterPage \"Set Monthly Fees\"", setter);
        Assert.Contains("Label \"Grade 2\"", setter);
        Assert.Contains("[alert] Success: Monthly fee updated successfully.", setter);
        // After "Some Grades", tapping next with nothing chosen raises the selection alert. The
        // 2000 set for Grade 2 then shows as an Entry in the generation flow.
        var generation = output.Split("> Some Grades")[1];
        Assert.Contains("[alert] Grade Selection Needed: Please choose one or more grades before proceeding.", generation);
        Assert.Contains("Entry \"2000\"", generation);
        Assert.Contains("[alert] Success: Request submited successfully.", generation.Split("> tap SubmitButton")[1]);

        // Holding State.Gate keeps these reads from interleaving with any other code that takes
        // the same lock.
        lock (session.State.Gate)
        {
            // Grades are filtered to this test's branch, because the shared state holds every
            // school posted so far. Level is the key, so fees["1"] is Grade 1's fee.
            var fees = session.State.Collection("Grades").Values.Where(g => Json.Int(Json.Property(g, "BranchId")) == school.BranchId)
                .ToDictionary(g => Json.String(g, "Level")!, g => (double?)Json.Property(g, "MonthlyFee"));
            Assert.Equal(1500, fees["1"]);
            Assert.Equal(2000, fees["2"]);
            // There is exactly one voucher request for this branch, and SelectAllModelsCheckBox
            // made it carry both grades.
            var request = Assert.Single(session.State.Collection("FeeVouchers/CreateFeeVouchers").Values, r => Json.Int(Json.Property(r, "BranchId")) == school.BranchId);
            Assert.Equal("Grade", Json.String(request, "ModelType"));
            Assert.Equal(2, ((JsonArray)Json.Property(request, "SelectedModels")!).Count);
        }
    }

    [Fact]
    public async Task AnAccountantFindsAPupilsVouchersCollectsAnAmountEditsAVoucherAndDeletesIt()
    {
        var data = await SchoolData.PostVouchers(session.Address);
        // The pupil's unpaid voucher is collected on: ConfirmButton is tapped first with no
        // amount, to raise the alert, and then with 1000. The voucher is then edited and deleted
        // from the edited-voucher history. "type 200 300" puts 300 into the entry found by the
        // text 200, and 300 comes back as the LatePenalty checked below.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("aziz.manage@example.com"), .. HostSession.ClaimCodes(data.AccountantCode),
            "tap fee_voucher_icon2.png", "Student Vouchers", "Grade 1 A", "1.) Sam Shah", "wait 800",
            "tap Unpaid", "wait 800", "tap dollar_note_icon.png", "wait 800", "tap ConfirmButton", "Ok", "type \"Enter Amount\" 1000", "tap ConfirmButton", "Ok", "wait 800",
            "tap Unpaid", "wait 800", "tap EditDiscardButton", "wait 500", "type 200 300", "tap add_icon.png", "Annual Fee", "type \"[1] > Amount in Rs\" 3000", "tap UploadButton", "OK", "wait 1000", "back",
            "tap edit_history_icon.png", "wait 1000", "tap Unpaid", "wait 800", "tap DeleteButton", "Yes", "OK", "wait 1000", "back",
            "tap delete_history_icon.png", "wait 1000"]);

        // The list segment runs from choosing the pupil to the first Unpaid tap: two vouchers, one
        // of them already paid.
        var list = output.Split("> 1.) Sam Shah")[1].Split("> tap Unpaid")[0];
        Assert.Contains("== FeeVoucherRegistrationAndInfoPage \"Fee Vouchers( Sam Shah )\"", list);
        Assert.Contains("items(2)", list);
        Assert.Contains("Label \"Paid\"", list);
        var collection = output.Split("> tap dollar_note_icon.png")[1].Split("> tap EditDiscardButton")[0];
        Assert.Contains("== FeeVoucherAmountCollectionPage", collection);
        // The amount page preselects a parent in ParentPicker. The amount-missing alert comes from
        // the first ConfirmButton tap, before 1000 is typed.
        Assert.Contains("Picker #ParentPicker title=\"\" selected=\"Pam Shah\"", collection);
        Assert.Contains("[alert] Amount Missing: Please enter a valid amount before proceeding.", collection);
        Assert.Contains("[alert] Success: Record updated successfully.", collection);
        Assert.Contains("[alert] Success: Data updated successfully.", output.Split("> tap UploadButton")[1]);
        var edited = output.Split("> tap edit_history_icon.png")[1].Split("> tap DeleteButton")[0];
        Assert.Contains("== EditedFeeVoucherRegistrationAndInfoPage \"Edited Fee Vouchers\"", edited);
        Assert.Contains("Label \"Voucher Number: " + data.StudentId, edited);
        Assert.Contains("[alert] Delete Confirmation: Please confirm that you want to delete the record?", output);
        var deleted = output.Split("> tap delete_history_icon.png")[1];
        Assert.Contains("== DeletedFeeVoucherRegistrationAndInfoPage \"Deleted Fee Vouchers\"", deleted);
        Assert.Contains("Label \"Sam Shah\"", deleted);

        lock (session.State.Gate)
        {
            var payment = Assert.Single(session.State.Collection("FeeVouchers/CollectPayment").Values, p => Json.Int(Json.Property(p, "ModelId")) == data.UnpaidVoucherId);
            Assert.Equal(1000, (double?)Json.Property(payment, "AmountReceived"));
            Assert.NotNull(Json.Int(Json.Property(payment, "ParentId")));
            Assert.NotNull(Json.Int(Json.Property(payment, "AccountantId")));
            // Deleting moves the voucher: it leaves FeeVouchers and appears under
            // FeeVouchers/Deleted with the same id. It still carries the penalty and annual fee
            // uploaded earlier, which proves the edit was saved before the deletion.
            Assert.False(session.State.Collection("FeeVouchers").ContainsKey(data.UnpaidVoucherId));
            var gone = session.State.Collection("FeeVouchers/Deleted")[data.UnpaidVoucherId];
            Assert.Equal(300, (double?)Json.Property(gone, "LatePenalty"));
            Assert.Contains((JsonArray)Json.Property(gone, "AdditionalFeeCharges")!, c => Json.Int(Json.Property((JsonObject)c!, "AdditionalFeeChargeType")) == (int)AdditionalFeeChargeTypes.AnnualFee
                && (double?)Json.Property((JsonObject)c!, "Amount") == 3000);
        }
    }

    [Fact]
    public async Task AnAccountantPrintsAGradesVoucherAndTheVouchersOfChosenGradesForAMonth()
    {
        var data = await SchoolData.PostVouchers(session.Address);
        // Grade Vouchers asks for a month, and each option shows its voucher count in brackets.
        // Printing the unpaid voucher opens its details page. The printer tile then prints the
        // chosen grades for a month picked from a sheet that shows no counts.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("aziz.print@example.com"), .. HostSession.ClaimCodes(data.AccountantCode),
            "tap fee_voucher_icon2.png", "Grade Vouchers", "Grade 1 A", $"{data.ThisMonth} ( 1 )", "wait 800",
            "tap Unpaid", "wait 800", "tap printer_icon.png", "wait 800", "tap BackImage", "wait 500", "back",
            "tap printer_icon.png", "Some Grades", "wait 800", "tap \"[0] > Switch\"", "tap ConfirmButton", data.ThisMonth, "wait 1000"]);

        Assert.Contains($"answer with: {data.ThisMonth} ( 1 ) | {data.LastMonth} ( 1 ) | Cancel", output);
        Assert.Contains("== FeeVoucherRegistrationAndInfoPage \"Fee Vouchers( Grade 1 A )\"", output);
        Assert.Contains("== FeeVoucherModelViewPage \"FeeVoucher Details\"", output);
        var choice = output.Split("> Some Grades")[1];
        Assert.Contains("== FeeVoucherModelSelectionPage`1 \"Select Grades\"", choice);
        Assert.Contains("Label \"Grade 2\"", choice);
        Assert.Contains($"[action sheet] Choose Voucher Month\n  answer with: {data.ThisMonth} | {data.LastMonth} | Cancel", choice);

        // What the app sent to be printed; the document the server returns opens in the platform's browser (Browser.OpenAsync).
        lock (session.State.Gate)
        {
            // The single print request is matched by its body and by its route, whose last segment
            // is the branch id.
            var single = Assert.Single(session.State.Collection("Schools/GetFeeVoucherTemplate").Values,
                r => Json.Property(r, "Body") is JsonObject body && Json.String(body, "VoucherNumber")!.StartsWith(data.StudentId.ToString()) && Json.String(body, "StudentName") == "Sam Shah"
                     && Json.String(r, "Route") == $"Schools/GetFeeVoucherTemplate/{data.School.BranchId}");
            Assert.Equal(1700, (double?)Json.Property((JsonObject)Json.Property(single, "Body")!, "NetPayableAfterDueDate"));
            // For several grades, the route carries the branch, the model type and the month, and
            // the body is just the id list. Only the first grade's switch was toggled, so the list
            // holds data.GradeId alone.
            var many = Assert.Single(session.State.Collection("Schools/PrintMultipleFeeVouchers").Values,
                r => Json.String(r, "Route") == $"Schools/PrintMultipleFeeVouchers/{data.School.BranchId}/Grade/{data.ThisMonth}");
            Assert.Equal([data.GradeId], ((JsonArray)Json.Property(many, "Body")!).Select(Json.Int));
        }
    }

    [Fact]
    public async Task AnAccountantLoadsAVoucherByItsNumberAndCollectsAnAmountOnIt()
    {
        var data = await SchoolData.PostVouchers(session.Address);
        string number;
        // The voucher number is read from recorded state before the run, because the device has to
        // type it.
        lock (session.State.Gate) number = Json.String(session.State.Collection("FeeVouchers")[data.UnpaidVoucherId], "VoucherNumber")!;
        // Choosing Voucher Number asks for a number three times: empty, which raises an alert,
        // then the unknown 999, then the real one. The fourth tap on the same icon then opens the
        // amount page for the loaded voucher.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("aziz.collect@example.com"), .. HostSession.ClaimCodes(data.AccountantCode),
            "tap dollar_note_icon.png", "Voucher Number", "", "Ok",
            "tap dollar_note_icon.png", "Voucher Number", "999", "wait 800",
            "tap dollar_note_icon.png", "Voucher Number", number, "wait 800",
            "tap dollar_note_icon.png", "wait 800", "type \"Enter Amount\" 700", "tap ConfirmButton", "Ok", "wait 800"]);

        Assert.Contains("[alert] Number Needed: Please enter a valid Fee voucher number.", output);
        Assert.DoesNotContain("FeeVoucherModelViewPage", output.Split("> 999")[1].Split("> tap dollar_note_icon.png")[0]); // an unknown number opens nothing
        // The loaded page is the output between typing the real number and the next icon tap.
        var loaded = output.Split($"> {number}")[1].Split("> tap dollar_note_icon.png")[0];
        Assert.Contains("== FeeVoucherModelViewPage \"FeeVoucher Details\"", loaded);
        Assert.Contains($"Label \"Voucher Number: {number}\"", loaded);
        Assert.Contains("Label \"Sam Shah\"", loaded);
        Assert.Contains("[0]\n            Label \"Sibling Discount\"\n            Label \"Rs.500\"", loaded); // the voucher's additional charge
        var collection = output.Split($"> {number}")[1].Split("> tap dollar_note_icon.png")[1];
        Assert.Contains("== FeeVoucherAmountCollectionPage", collection);
        Assert.Contains("[alert] Success: Record updated successfully.", collection);

        lock (session.State.Gate)
        {
            var payment = Assert.Single(session.State.Collection("FeeVouchers/CollectPayment").Values, p => Json.Int(Json.Property(p, "ModelId")) == data.UnpaidVoucherId);
            Assert.Equal(700, (double?)Json.Property(payment, "AmountReceived"));
        }
    }

    [Fact]
    public async Task AnAccountantGeneratesAVoucherForOnePupilFromTheTileAndFromThePupilsVoucherList()
    {
        var data = await SchoolData.PostVouchers(session.Address);
        // ThisMonth is a month name and a year, so parsing lands on the first day of that month.
        // AddDays(9) then gives the tenth, which the date picker is set to.
        var dueDate = DateTime.ParseExact(data.ThisMonth, "MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture).AddDays(9);
        // Fees are set first, because the first test shows that generation stops at a missing-fee
        // alert. The tile request toggles only the first pupil. The list request types 250 over
        // the entry showing 0 and adds an annual fee of 3000.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("aziz.new@example.com"), .. HostSession.ClaimCodes(data.AccountantCode),
            "tap set_fee_icon.png", "wait 500", "type \"[0] > MonthlyFeeEntry\" 1500", "type \"[1] > MonthlyFeeEntry\" 2000", "tap Save", "Ok", "back",
            "tap fee_voucher_icon.png", "Some Students", "wait 1000", "tap \"[0] > Switch\"", "tap next_arrow.png", "wait 500", "tap SubmitButton", "Ok", "wait 1000",
            "tap fee_voucher_icon2.png", "Student Vouchers", "Grade 1 A", "1.) Sam Shah", "wait 800",
            "tap New Voucher", "wait 800", $"pick dueDatePicker {dueDate:yyyy-MM-dd}", "type 0 250", "tap add_icon.png", "Annual Fee", "type \"Amount(Rs)\" 3000",
            "tap SubmitButton", "Ok", "wait 1000"]);

        var tile = output.Split("> Some Students")[1].Split("> tap fee_voucher_icon2.png")[0];
        Assert.Contains("== FeeVoucherCreationStoryBoardPage`1 \"Fee Voucher(s) Generation\"", tile);
        Assert.Contains("Label \"Lia Shah\"", tile);
        Assert.Contains("Label \"G1\"", tile); // the grade column: the grade's initials
        Assert.Contains("[alert] Success: Request submited successfully.", tile);
        var single = output.Split("> tap New Voucher")[1];
        Assert.Contains("== FeeVoucherOptionsPage \"Fee Voucher Settings\" (modal)", single);
        Assert.Contains("Label \"Annual Fee\"", single);
        Assert.Contains("[alert] Success: Request submited successfully.", single);
        Assert.Contains("== FeeVoucherRegistrationAndInfoPage \"Fee Vouchers( Sam Shah )\"", single.Split("> Ok")[1]); // back on the pupil's list

        lock (session.State.Gate)
        {
            // Both requests, the one from the tile and the one from the pupil's list, are Student
            // requests for the same single pupil.
            var requests = session.State.Collection("FeeVouchers/CreateFeeVouchers").Values.Where(r => Json.Int(Json.Property(r, "BranchId")) == data.School.BranchId).ToList();
            Assert.Equal(2, requests.Count);
            foreach (var request in requests)
            {
                Assert.Equal("Student", Json.String(request, "ModelType"));
                var pupil = (JsonObject)Assert.Single((JsonArray)Json.Property(request, "SelectedModels")!)!;
                Assert.Equal(data.StudentId, Json.Int(Json.Property(pupil, "ModelId")));
                Assert.Equal(1500, (double?)Json.Property(pupil, "MonthlyFee")); // Grade 1's fee, as set on the fee page
            }
            // Only the list request set a late penalty of 250, which tells the two requests apart.
            var fromList = requests.Single(r => (double?)Json.Property(r, "LatePenalty") == 250);
            // DueDate is compared by its date prefix, so any time part the app appends does not
            // matter.
            Assert.StartsWith(dueDate.ToString("yyyy-MM-dd"), Json.String(fromList, "DueDate"));
            var charge = (JsonObject)Assert.Single((JsonArray)Json.Property(fromList, "AdditionalFeeCharges")!)!;
            Assert.Equal(3000, (double?)Json.Property(charge, "Amount"));
            Assert.Equal((int)AdditionalFeeChargeTypes.AnnualFee, Json.Int(Json.Property(charge, "AdditionalFeeChargeType")));
        }
    }

    [Fact]
    public async Task AParentsLearningCreditPaymentIsListedPendingOnThePaymentsPage()
    {
        var school = await SchoolData.Post(session.Address);
        var family = await SchoolData.PostFamily(session.Address, school);
        // A parent buys learning credit for the first child, which produces a PSID message, and
        // then opens the payments list from the Accounts tab.
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("pam.pays@example.com"), .. HostSession.ClaimCodes(family.ParentCode),
            "tap Learning", "wait 800", "tap puzzle_icon.png", "Purchase Credit", "Sam Shah", "OK", "wait 500",
            "tap Accounts", "tap dollar_note_icon.png", "wait 1000"]);

        Assert.Contains("[alert] Message: PSID: ", output);
        var pending = output.Split("> tap dollar_note_icon.png")[1];
        Assert.Contains("== PaymentsPage \"PaymentsPage\"", pending);
        Assert.Contains("Label \"Payment History\"", pending);
        // The payment is listed by its route, which ends in the child's id.
        Assert.Contains($"Label \"Learning/PurchaseLearningCredit/OnBehalf/{family.ChildIds[0]}\"", pending);
        Assert.Contains("Label \"Status: Pending\"", pending); // the stand-in is no payment provider: nothing pays it
    }
}
