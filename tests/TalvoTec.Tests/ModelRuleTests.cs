/*
 * Checks model rules with no host: how StudentResultDTO totals class-test results into assessment
 * and exam parts, how FeeVoucherDetailDTO words its Details for paid, due and refundable vouchers,
 * and how enum values map to display names and short names, both directly and through EnumInfo
 * sent as JSON.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Student;

namespace TalvoTec.Tests;

public class ModelRuleTests
{
    /// <summary>
    /// Builds one result row; attendance defaults to Present, so only the rows meant to be excluded
    /// pass a status.
    /// </summary>
    private static StudentClassTestInfoDTO Result(ClassTestGeneralCategories category, string marks, string total, StudentAttendanceStatus attendance = StudentAttendanceStatus.Present) =>
        new() { ClassTestCategory = category, MarksAttained = marks, TotalMarks = total, AttendanceStatus = attendance };

    [Fact]
    public void ExamAndAssessmentTotalsKeepTermExamsApartAndSkipNotApplicableRows()
    {
        // Assessment: 8 + 18 = 26 of 10 + 20 = 30, the NotApplicable monthly row being skipped;
        // exam: 45 of 50; overall 71 of 80, which is 0.8875.
        var results = new List<StudentClassTestInfoDTO>
        {
            Result(ClassTestGeneralCategories.WeeklyTest, "8", "10"),
            Result(ClassTestGeneralCategories.MonthlyTest, "18", "20"),
            Result(ClassTestGeneralCategories.MonthlyTest, "20", "20", StudentAttendanceStatus.NotApplicable),
            Result(ClassTestGeneralCategories.TermExam, "45", "50"),
        };
        var (assessment, assessmentOf, exam, examOf, fraction, marks, of) = StudentResultDTO.GetExamAndAssessmentData(results).ToValueTuple();
        Assert.Equal((26d, 30d, 45d, 50d), (assessment, assessmentOf, exam, examOf));
        Assert.Equal((71d, 80d, 0.8875d), (marks, of, fraction));

        // With only the weekly test there is no exam part, so Item3 is null and the fraction 8 /
        // 10 = 0.8 comes from the assessment alone.
        var noExam = StudentResultDTO.GetExamAndAssessmentData(results.Take(1).ToList());
        Assert.Null(noExam.Item3);
        Assert.Equal(0.8, noExam.Item5);
    }

    [Fact]
    public void FeeVoucherDetailsSayWhetherFeeIsPaidDueOrRefundable()
    {
        // Nothing receivable reads as paid, followed by the received-amounts text.
        var voucher = new FeeVoucherDetailDTO { Receivable = 0, AmountsReceived = "Rs.1500 received." };
        Assert.Equal("Fee has been paid. Rs.1500 received.", voucher.Details);

        // A positive receivable names the amount, the due date as two-digit day, short month and
        // year, and the late penalty.
        voucher = new FeeVoucherDetailDTO { Receivable = 500, DueDate = new DateTime(2024, 3, 5), LatePenaltyCharge = 100, AmountsReceived = "" };
        Assert.Equal("Amount of Rs.500 is due before 05 Mar 2024. Late Penalty Charge is Rs.100", voucher.Details);

        // A negative receivable is worded as a refund; a voucher with nothing set gives null
        // Details.
        voucher = new FeeVoucherDetailDTO { Receivable = -200 };
        Assert.StartsWith("Amount of Rs.-200 is due for refund.", voucher.Details);
        Assert.Null(new FeeVoucherDetailDTO().Details);
    }

    [Fact]
    public void EnumValuesTravelByKeyAndDisplayName()
    {
        Assert.Equal("Weekly Test", ClassTestGeneralCategories.WeeklyTest.GetDisplayNameFromEnumValue());
        Assert.Equal(FeeVoucherStatus.PartiallyPaid, AppEnums.GetEnumFromDisplayName("Partially Paid", typeof(FeeVoucherStatus)));
        Assert.Null(AppEnums.GetTestCategoryFromDisplayName("No Such Test"));
        Assert.Equal("WT", AppEnums.ClassTestCategoryToShorName(ClassTestGeneralCategories.WeeklyTest));

        var info = new EnumInfo { ActualEnum = ClassTestGeneralCategories.TermExam };
        // A round trip through Newtonsoft.Json keeps enough of EnumInfo to rebuild the enum and
        // its display name.
        var copy = Newtonsoft.Json.JsonConvert.DeserializeObject<EnumInfo>(Newtonsoft.Json.JsonConvert.SerializeObject(info));
        Assert.Equal(ClassTestGeneralCategories.TermExam, copy.GetEnumFromInfo());
        Assert.Equal("Term Exam", copy.EnumDisplayName);
    }

    [Fact]
    public void NamesTheCallersUseMeanTheSameValuesAndShowTheOriginalNames()
    {
        // The alias names are equal values, and display names come from the value, so either alias
        // shows the same text and the dictionary holds it once.
        Assert.Equal(StudentAttendanceStatus.OnLeave, StudentAttendanceStatus.Leave);
        Assert.Equal("On Leave", StudentAttendanceStatus.L.GetDisplayName());
        Assert.Equal("Grade", LearningContentNodeTypes.LEARNING_GRADE.ToString());
        Assert.Equal(StudentClassTestGradingStatus.Marked, StudentClassTestGradingStatus.Graded);
        Assert.Single(AppEnums.GetEnumDisplayNameDictionary(typeof(StudentAttendanceStatus)), p => p.Key == "On Leave");
    }
}
