// Stand-in for the school portal web API (not the real server): the fee voucher views and printing the real
// server works out from its records (vouchers are records of "FeeVouchers", as its generator or a
// test posts them; edits and deletions are the app's own PUT and DELETE).
//   GET    StaffMembers/GetStudentsForBranch/{staffId}/{branchId}/{role} -> the Students whose grade (GradeId) is of that
//          branch, each with its grade's fields (WithGrades below).
//   Students answered as StudentInfoDTO (this route and Analytics/GetStudentsForGrade) carry their Name (a registered
//          student's PersonalDetail "FirstName LastName", else its own Name) and their stored grade's
//          GradeName = its Name, SectionName, GradeInitials = its Initials (the Grade model's name) and MonthlyFee.
//   GET    Students/GetAllParentsOfStudent/{studentId} -> [{Item1 = id, Item2 = "FirstName LastName"}] of the
//          Parents record whose id is the student's ParentId ([] when there is none).
//   GET    FeeVouchers/GetExistingFeeVouchers/{role}/{branchId}/{modelName}/{modelId}/{month} -> the vouchers of
//          that student (Student: StudentId = modelId) or grade (Grade: GradeId = modelId, and VoucherDate in
//          the month "MMMM yyyy" unless it is "NA"); all of them for a modelId below 1 (the role is not applied).
//   GET    FeeVouchers/GetFeeVouchersDateRangeForRoleWithCounts/{role}/{modelName}/{modelId} -> [{Item1 = month
//          "MMMM yyyy", Item2 = how many}] of the vouchers of that student or grade, newest first.
//   PUT    FeeVouchers/UpdateFeeVoucherParameters/{id} (FeeVoucherDetailDTO) -> the fields sent are set on the
//          stored voucher (the others, e.g. the list's DateTime, stay), and the id is remembered as edited
//          (side collection "FeeVouchers/Edited"); answers the voucher, 404 (generic) for an unknown one.
//   GET    FeeVouchers/GetExistingEditedFeeVouchers/... -> the FeeVouchers records that were edited (the
//          route's role/branch/model filters are not applied, as for GetExistingFeeVouchers).
//   DELETE FeeVouchers/DeleteFeeVoucher/{id} -> removed from FeeVouchers and kept in the side collection
//          "FeeVouchers/Deleted" (the real server keeps a deleted voucher's history).
//   GET    FeeVouchers/GetDeletedFeeVouchers/... -> those deleted records.
//   GET    FeeVouchers/GetFeeVoucherDetail/{id} -> the FeeVouchers record, else the deleted one; 404 when neither.
//   GET    FeeVouchers/LoadVoucherViaNumber/{branchId}/{number} -> the FeeVouchers record whose VoucherNumber is that
//          number and whose grade (GradeId) is of that branch (any branch when the grade is not stored); 404 when none.
// Printing (the real server renders the vouchers into a document from its template; the stand-in renders
// nothing: it keeps what was sent as a temp file, as Helper/CreateTempFile does, for the app to open):
//   POST   FeeVouchers/GetExistingFeeVouchersDateRange/{modelName} [ids] -> the months ("MMMM yyyy" of
//          VoucherDate, newest first) of the stored vouchers whose StudentId (Student) or GradeId (Grade) is
//          one of the ids; every voucher's for WholeSchool (vouchers name no branch).
//   POST   Schools/GetFeeVoucherTemplate/{branchId} (FeeVoucherPrintingDTO), Schools/PrintMultipleFeeVouchers/
//          {branchId}/{modelName}/{month} [ids] -> the body stored at Temp/<guid>.json, answered as
//          TempLocationDTO {Data = that path, FileExtension = "json"}; the request is also kept in the side
//          collection "Schools/<action>" ({Route, Body}).

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The fee voucher views; null for any other route .</summary>
    private Reply? FeeReply(string method, Route route, JsonNode? body)
    {
        if (method == "GET" && route.Is("Students", "GetAllParentsOfStudent") && route.Ids.Count > 0)
        {
            var parents = new JsonArray();
            if (state.Collection("Students").TryGetValue(route.Ids[0], out var student)
                && Json.Int(Json.Property(student, "ParentId")) is int parentId
                && state.Collection("Parents").TryGetValue(parentId, out var parent))
                parents.Add(new JsonObject { ["Item1"] = parentId, ["Item2"] = $"{Json.String(parent, "FirstName")} {Json.String(parent, "LastName")}" });
            return Ok(parents);
        }
        if (method == "GET" && route.Is("StaffMembers", "GetStudentsForBranch") && route.Ids.Count > 1)
        {
            var grades = GradesOf(route.Ids[1]).Select(g => g.Id).ToHashSet();
            return Ok(WithGrades(Listed("Students", s => grades.Contains(Json.Int(Json.Property(s, "GradeId")) ?? 0))));
        }
        if (method == "POST" && (route.Is("Schools", "GetFeeVoucherTemplate") || route.Is("Schools", "PrintMultipleFeeVouchers")))
        {
            string path = $"Temp/{Guid.NewGuid():N}.json";
            state.Files[path] = new StoredFile(System.Text.Encoding.UTF8.GetBytes(body?.ToJsonString() ?? ""), Path.GetFileName(path));
            state.Put("Schools/" + route.Action, state.NextId(), new JsonObject { ["Route"] = route.Path, ["Body"] = body?.DeepClone() });
            return Ok(new JsonObject { ["Data"] = path, ["FileExtension"] = "json" });
        }
        if (!route.Is("FeeVouchers")) return null;
        if (method == "GET" && route.Is("FeeVouchers", "LoadVoucherViaNumber") && route.Segments.Count > 3 && int.TryParse(route.Segments[2], out int ofBranch))
        {
            var found = state.Collection("FeeVouchers").Values.FirstOrDefault(v => Json.String(v, "VoucherNumber") == route.Segments[3]
                && (!state.Collection("Grades").TryGetValue(Json.Int(Json.Property(v, "GradeId")) ?? 0, out var grade) || Json.Int(Json.Property(grade, "BranchId")) == ofBranch));
            return found is null ? Plain(404, "") : Ok(Answer(found));
        }
        if (method == "GET" && route.Is("FeeVouchers", "GetExistingFeeVouchers") && route.Segments.Count > 5 && int.TryParse(route.Segments[5], out int modelId))
        {
            string month = route.Segments.Count > 6 ? route.Segments[6] : "NA";
            return Ok(Listed("FeeVouchers", v => modelId < 1 || OfModel(v, route.Segments[4], modelId) && (month == "NA" || VoucherMonth(v) == month)));
        }
        if (method == "GET" && route.Is("FeeVouchers", "GetFeeVouchersDateRangeForRoleWithCounts") && route.Segments.Count > 4 && int.TryParse(route.Segments[4], out int ofModel))
        {
            var months = state.Collection("FeeVouchers").Values.Where(v => OfModel(v, route.Segments[3], ofModel)).Select(VoucherMonth).OfType<string>()
                .GroupBy(m => m).OrderByDescending(g => MonthStart(g.Key))
                .Select(g => (JsonNode?)new JsonObject { ["Item1"] = g.Key, ["Item2"] = g.Count() });
            return Ok(new JsonArray(months.ToArray()));
        }
        if (method == "POST" && route.Is("FeeVouchers", "GetExistingFeeVouchersDateRange") && route.Segments.Count > 2)
        {
            string model = route.Segments[2];
            var ids = (body as JsonArray)?.Select(Json.Int).OfType<int>().ToHashSet() ?? [];
            string? field = model.Equals("Student", StringComparison.OrdinalIgnoreCase) ? "StudentId" : model.Equals("Grade", StringComparison.OrdinalIgnoreCase) ? "GradeId" : null;
            var months = state.Collection("FeeVouchers").Values
                .Where(v => field is null || Json.Int(Json.Property(v, field)) is int id && ids.Contains(id))
                .Select(VoucherMonth).OfType<string>().Distinct().OrderByDescending(MonthStart).Select(m => (JsonNode?)m);
            return Ok(new JsonArray(months.ToArray()));
        }
        var vouchers = state.Collection("FeeVouchers");
        var deleted = state.Collection("FeeVouchers/Deleted");
        var edited = state.Collection("FeeVouchers/Edited");
        if (method == "PUT" && route.Is("FeeVouchers", "UpdateFeeVoucherParameters") && route.Ids.Count > 0
            && vouchers.TryGetValue(route.Ids[^1], out var voucher) && body is JsonObject sent)
        {
            foreach (var (key, value) in sent) voucher[key] = value?.DeepClone();
            Json.SetRecordId(voucher, route.Ids[^1]);
            edited[route.Ids[^1]] = new JsonObject { ["Id"] = route.Ids[^1] };
            return Ok(Answer(voucher));
        }
        if (method == "GET" && route.Is("FeeVouchers", "GetExistingEditedFeeVouchers"))
            return Ok(Listed("FeeVouchers", v => edited.ContainsKey(Json.RecordId(v))));
        if (method == "DELETE" && route.Is("FeeVouchers", "DeleteFeeVoucher") && route.Ids.Count > 0 && vouchers.TryGetValue(route.Ids[^1], out var gone))
        {
            vouchers.Remove(route.Ids[^1]);
            deleted[route.Ids[^1]] = gone;
            return Plain(200, "");
        }
        if (method == "GET" && route.Is("FeeVouchers", "GetDeletedFeeVouchers"))
            return Ok(Listed("FeeVouchers/Deleted", _ => true));
        if (method == "GET" && route.Is("FeeVouchers", "GetFeeVoucherDetail") && route.Ids.Count > 0
            && !vouchers.ContainsKey(route.Ids[0]) && deleted.TryGetValue(route.Ids[0], out var record))
            return Ok(Answer(record));
        return null;
    }

    /// <summary>The students (StudentInfoDTO) with their stored grade's GradeName, SectionName, GradeInitials and MonthlyFee.</summary>
    private JsonArray WithGrades(JsonArray students)
    {
        foreach (var student in students.OfType<JsonObject>())
        {
            student["Name"] = StudentName(student);
            if (state.Collection("Grades").TryGetValue(Json.Int(Json.Property(student, "GradeId")) ?? 0, out var grade))
            {
                student["GradeName"] = Json.String(grade, "Name");
                student["SectionName"] = Json.String(grade, "SectionName");
                student["GradeInitials"] = Json.String(grade, "Initials");
                student["MonthlyFee"] = Json.Property(grade, "MonthlyFee")?.DeepClone();
            }
        }
        return students;
    }

    /// <summary>Whether the voucher is the student's (model "Student") or the grade's (any other model).</summary>
    private static bool OfModel(JsonObject voucher, string model, int id) =>
        Json.Int(Json.Property(voucher, model.Equals("Student", StringComparison.OrdinalIgnoreCase) ? "StudentId" : "GradeId")) == id;

    /// <summary>The voucher's month, "MMMM yyyy" of its VoucherDate.</summary>
    private static string? VoucherMonth(JsonObject voucher) =>
        DateTime.TryParse(Json.String(voucher, "VoucherDate"), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date)
            ? date.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture) : null;

    private static DateTime MonthStart(string voucherMonth) => DateTime.ParseExact(voucherMonth, "MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture);
}
