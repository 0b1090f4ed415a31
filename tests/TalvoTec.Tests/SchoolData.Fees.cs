using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Tests;

public static partial class SchoolData
{
    /// <summary>
    /// The school of <see cref="Post"/> with a second grade (Grade 2, level 2) in its branch, the grades'
    /// initials (G1, G2) and an accountant (Aziz Raza) whose code is returned: what the fee jobs need.
    /// </summary>
    public static async Task<(Posted School, string AccountantCode)> PostForFees(string address)
    {
        var school = await Post(address);
        var (comms, jwt) = await BackOffice(address);

        var grade1 = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JArray.Parse((await comms.GetEntityAsJSON("Grades", jwt)).Object).First(g => (int?)g["BranchId"] == school.BranchId);
        grade1["Initials"] = "G1";
        await comms.PutEntity(grade1, "Grades/" + Id(grade1), jwt);
        await comms.PostEntity(new { Name = "Grade 2", SectionName = "A", Level = "2", Initials = "G2", BranchId = school.BranchId }, "Grades", jwt);
        string accountantCode = StaffMember.NewStaffAuthCode();
        await comms.PostEntity(new { FirstName = "Aziz", LastName = "Raza", ContactNumber = "03001234567", AuthCode = accountantCode, Branches = new[] { new { Id = school.BranchId } } }, "Accountants", jwt);
        return (school, accountantCode);
    }

    public record Vouchers(Posted School, string AccountantCode, int GradeId, int StudentId, int UnpaidVoucherId, string ThisMonth, string LastMonth);

    /// <summary>
    /// The fee school of <see cref="PostForFees"/> with a parent
    /// (Pam Shah) of two pupils of Grade 1 (Sam and Lia Shah), and Sam's vouchers as the accounts office's
    /// generator leaves them: this month's unpaid (Rs.1500, late penalty Rs.200, a sibling discount of Rs.500) and last month's paid.
    /// </summary>
    public static async Task<Vouchers> PostVouchers(string address)
    {
        var (school, accountantCode) = await PostForFees(address);
        var (comms, jwt) = await BackOffice(address);
        async Task<int> Add(string collection, object record) =>
            int.Parse(await (await comms.PostEntity(record, collection, jwt)).Content.ReadAsStringAsync());

        var grades = Newtonsoft.Json.Linq.JArray.Parse((await comms.GetEntityAsJSON("Grades", jwt)).Object);
        int gradeId = (int)grades.First(g => (int?)g["BranchId"] == school.BranchId && (string)g["Level"] == "1")["Id"];
        int parentId = await Add("Parents", new { FirstName = "Pam", LastName = "Shah", ContactNumber = "03001234567", AuthCode = StaffMember.NewStaffAuthCode(), BranchId = school.BranchId });
        int studentId = 0;
        foreach (var (first, last) in new[] { ("Sam", "Shah"), ("Lia", "Shah") })
        {
            int id = await Add("Students", new { GradeId = gradeId, ParentId = parentId, Name = $"{first} {last}", PersonalDetail = new { FirstName = first, LastName = last } });
            if (studentId == 0) studentId = id;
        }

        var now = DateTime.UtcNow.AddHours(5); // the school's (Pakistan) time, which the voucher page compares with
        var thisMonth = new DateTime(now.Year, now.Month, 1);
        int unpaid = 0;
        foreach (var (month, paid) in new[] { (thisMonth, false), (thisMonth.AddMonths(-1), true) })
        {
            int id = await Add("FeeVouchers", new
            {
                StudentId = studentId, GradeId = gradeId, StudentName = "Sam Shah", GradeName = "Grade 1 A", BranchName = "Main Campus", BranchSchoolName = "Hill School",
                VoucherNumber = $"{studentId}{month:yyyyMM}", DateTime = month.AddHours(9), CreationDateTime = month.AddHours(9), VoucherDate = month, DueDate = month.AddDays(9),
                LatePenalty = 200, AdditionalFeeCharges = paid ? [] : new object[] { new { Amount = 500, AdditionalFeeChargeType = AdditionalFeeChargeTypes.SiblingDiscount } }, Receivable = paid ? 0 : 1500, ReceivableBeforeDueDate = 1500, ReceivableAfterDueDate = 1700,
                LatePenaltyCharge = 200, AmountDue = 1500, ParentNames = new[] { "Pam Shah" }, Status = paid ? 1 : 0, IsNewModel = false,
            });
            if (!paid) unpaid = id;
        }
        var invariant = System.Globalization.CultureInfo.InvariantCulture;
        return new Vouchers(school, accountantCode, gradeId, studentId, unpaid, thisMonth.ToString("MMMM yyyy", invariant), thisMonth.AddMonths(-1).ToString("MMMM yyyy", invariant));
    }
}
