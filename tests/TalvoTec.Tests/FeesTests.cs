using System.Text.Json.Nodes;
using SchoolPortalServer;

namespace TalvoTec.Tests;

/// <summary>
/// The fee jobs of an accountant, run through the host against the stand-in, with the school's
/// master data and an accountant's code posted first (SchoolData.PostForFees).
/// </summary>
public class FeesTests : IClassFixture<HostSession>
{
    private readonly HostSession session;
    public FeesTests(HostSession session) => this.session = session;

    [Fact]
    public async Task AnAccountantSetsTheGradeFeesWhichVoucherGenerationAsksForThenRequestsVouchersForGrades()
    {
        var (school, accountantCode) = await SchoolData.PostForFees(session.Address);
        var output = await session.Run(HostSession.NewDevice(), [.. HostSession.FirstUse("aziz@example.com"), .. HostSession.ClaimCodes(accountantCode),
            "tap fee_voucher_icon.png", "Ok",
            "tap set_fee_icon.png", "wait 500", "type \"[0] > MonthlyFeeEntry\" 1500", "type \"[1] > MonthlyFeeEntry\" 2000", "tap Save", "Ok", "back",
            "tap fee_voucher_icon.png", "Some Grades", "wait 1000", "tap next_arrow.png", "Ok",
            "tap SelectAllModelsCheckBox", "tap next_arrow.png", "wait 500", "tap SubmitButton", "Ok", "wait 1000"]);

        Assert.Contains("== AccountantHomePage", output);
        Assert.Contains("[alert] Status Issue: Please set monthly fee for all grades", output.Split("> tap set_fee_icon.png")[0]);
        var setter = output.Split("> tap set_fee_icon.png")[1].Split("> back")[0];
        Assert.Contains("== FeeSetterPage \"Set Monthly Fees\"", setter);
        Assert.Contains("Label \"Grade 2\"", setter);
        Assert.Contains("[alert] Success: Monthly fee updated successfully.", setter);
        var generation = output.Split("> Some Grades")[1];
        Assert.Contains("[alert] Grade Selection Needed: Please choose one or more grades before proceeding.", generation);
        Assert.Contains("Entry \"2000\"", generation);
        Assert.Contains("[alert] Success: Request submited successfully.", generation.Split("> tap SubmitButton")[1]);

        lock (session.State.Gate)
        {
            var fees = session.State.Collection("Grades").Values.Where(g => Json.Int(Json.Property(g, "BranchId")) == school.BranchId)
                .ToDictionary(g => Json.String(g, "Level")!, g => (double?)Json.Property(g, "MonthlyFee"));
            Assert.Equal(1500, fees["1"]);
            Assert.Equal(2000, fees["2"]);
            var request = Assert.Single(session.State.Collection("FeeVouchers/CreateFeeVouchers").Values, r => Json.Int(Json.Property(r, "BranchId")) == school.BranchId);
            Assert.Equal("Grade", Json.String(request, "ModelType"));
            Assert.Equal(2, ((JsonArray)Json.Property(request, "SelectedModels")!).Count);
        }
    }
}
