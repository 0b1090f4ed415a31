// Stand-in for the school portal web API (not the real server): the computed views that the
// staff's attendance and class test jobs read, worked out from the records posted (the school's
// data and what the app stored). Rules are listed at the top of Program.cs under "School views".

using System.Globalization;
using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The school views; null for any other route.</summary>
    private Reply? SchoolViewReply(string method, Route route, JsonNode? body, Account? caller)
    {
        if (method == "GET" && route.Is("ClassResults", "GetGradesAndSubjectOption") && route.Ids.Count > 0)
        {
            var subjects = GradesOf(route.Ids[0]).SelectMany(g => SubjectDtos(g.Record)).OfType<JsonObject>()
                .DistinctBy(x => Json.String(x, "Name")).Select(x => (JsonNode?)x.DeepClone());
            return Ok(new JsonObject { ["Item1"] = new JsonArray(subjects.ToArray()), ["Item2"] = new JsonArray(GradesOf(route.Ids[0]).Select(g => (JsonNode?)GradeDto(g.Id, g.Record)).ToArray()) });
        }
        if (method == "GET" && route.Is("ClassResults", "GetSubjectOption") && route.Ids.Count > 0)
        {
            return Ok(SubjectDtos(state.Collection("Grades").GetValueOrDefault(route.Ids[0])));
        }
        if (method == "GET" && route.Is("Attendances", "GetNewAttendanceForm") && route.Ids.Count > 0
            && state.Collection("Grades").TryGetValue(route.Ids[0], out var grade))
        {
            int branchId = Json.Int(Json.Property(grade, "BranchId")) ?? 0;
            var onLeave = StudentIdsOnLeave(route.Ids[0], DateTime.Today).ToHashSet();
            var students = StudentsOf(route.Ids[0]).Select(s => (JsonNode?)new JsonObject
            {
                ["StudentId"] = s.Id, ["ModelId"] = s.Id, ["Name"] = StudentName(s.Record), ["GradeId"] = route.Ids[0], ["IsPresent"] = true,
                ["IsOnLeave"] = onLeave.Contains(s.Id),
            });
            return Ok(new JsonObject
            {
                ["IsNewModel"] = true, ["BranchId"] = branchId, ["GradeDTO"] = GradeDto(route.Ids[0], grade), ["DateTime"] = DateTime.Now,
                ["SchoolName"] = NameOf("Schools", Json.Int(Json.Property(state.Collection("Branches").GetValueOrDefault(branchId) ?? new JsonObject(), "SchoolId")) ?? 0),
                ["StudentAttendanceInfoDTOs"] = new JsonArray(students.ToArray()),
            });
        }
        if (method == "POST" && route.Is("Attendances", "GetStudentIdsLeaveStatus") && route.Ids.Count > 0)
        {
            DateTime? day = body is JsonValue v && v.TryGetValue(out string? text)
                && DateTime.TryParseExact(text, "dd-MM-yyyy hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed) ? parsed.Date : null;
            var ids = day.HasValue ? StudentIdsOnLeave(route.Ids[0], day.Value) : [];
            return Ok(new JsonArray(ids.Select(i => (JsonNode?)i).ToArray()));
        }
        if (method == "GET" && route.Is("ClassTests", "GetNewClassTestForm") && route.Ids.Count > 2
            && state.Collection("Grades").TryGetValue(route.Ids[2], out var testGrade))
        {
            var subjects = SubjectDtos(testGrade);
            var category = subjects.OfType<JsonObject>().Where(x => Json.Int(Json.Property(x, "ModelId")) == route.Ids[1])
                .Select(x => Json.Property(x, "ClassTestCategories") as JsonArray).FirstOrDefault()?.FirstOrDefault()?.DeepClone();
            return Ok(new JsonObject
            {
                ["IsNewModel"] = true, ["TotalMarks"] = 10, ["SubjectId"] = route.Ids[1], ["ClassTestCategory"] = category, ["SchoolTerms"] = TermsOf(route.Ids[0]),
                ["GradeSelectionDTO"] = new JsonObject { ["CurrentGradeId"] = route.Ids[2], ["Grades"] = new JsonArray(GradeDto(route.Ids[2], testGrade)) },
                ["SubjectSelectionDTO"] = new JsonObject { ["CurrentSubjectId"] = route.Ids[1], ["Subjects"] = subjects },
            });
        }
        if (method == "GET" && route.Is("ClassTests", "GetStudentListForNewClassTest") && route.Ids.Count > 0)
        {
            return Ok(new JsonArray(StudentsOf(route.Ids[0]).Select(x => (JsonNode?)new JsonObject { ["StudentId"] = x.Id, ["Name"] = StudentName(x.Record) }).ToArray()));
        }
        if (method == "GET" && route.Is("ClassTests", "GetExistingClassTests") && route.Ids.Count > 2 && route.Segments.Count > 5)
        {
            int? term = TermIndex(JsonValue.Create(route.Segments[5]));
            return Ok(new JsonArray(state.Collection("ClassTests").Values.Where(t => GradeOfTest(t) == route.Ids[1] && Json.Int(Json.Property(t, "SubjectId")) == route.Ids[2]
                && TermIndex(Json.Property(t, "SchoolTerm")) == term).Select(t => (JsonNode?)Answer(t)).ToArray()));
        }
        return null;
    }

    /// <summary>The SchoolTerm of each TermTypeForBranches entry of the branch's AppPolicies records.</summary>
    private JsonArray TermsOf(int branchId) => new(state.Collection("AppPolicies").Values.Where(p => Json.Int(Json.Property(p, "BranchId")) == branchId)
        .SelectMany(p => Json.Property(p, "TermTypeForBranches") as JsonArray ?? []).OfType<JsonObject>()
        .Select(t => Json.Property(t, "SchoolTerm")?.DeepClone()).ToArray());

    private string? NameOf(string collection, int id) =>
        state.Collection(collection).TryGetValue(id, out var record) ? Json.String(record, "Name") : null;

    private IEnumerable<(int Id, JsonObject Record)> GradesOf(int branchId) =>
        state.Collection("Grades").Where(p => Json.Int(Json.Property(p.Value, "BranchId")) == branchId).Select(p => (p.Key, p.Value));

    /// <summary>A grade as GradeDTO: its name with its section ("Grade 1 A").</summary>
    private static JsonObject GradeDto(int id, JsonObject grade) => new()
    {
        ["ModelId"] = id,
        ["Name"] = string.Join(" ", new[] { Json.String(grade, "Name"), Json.String(grade, "SectionName") }.Where(s => !string.IsNullOrEmpty(s))),
        ["SubjectIds"] = Json.Property(grade, "SubjectIds")?.DeepClone() ?? new JsonArray(),
        ["GradeMaps"] = Json.Property(grade, "GradeMaps")?.DeepClone(),
    };

    /// <summary>The subjects as SubjectDTO: a grade's SubjectIds when it names some, else all.</summary>
    private JsonArray SubjectDtos(JsonObject? grade)
    {
        var only = Json.Property(grade ?? new JsonObject(), "SubjectIds") is JsonArray ids ? ids.Select(Json.Int).ToHashSet() : null;
        return new JsonArray(state.Collection("Subjects").Where(p => only is null || only.Contains(p.Key))
            .Select(p => (JsonNode?)new JsonObject { ["ModelId"] = p.Key, ["Name"] = Json.String(p.Value, "Name"), ["ClassTestCategories"] = Json.Property(p.Value, "ClassTestCategories")?.DeepClone() }).ToArray());
    }

    private IEnumerable<(int Id, JsonObject Record)> StudentsOf(int gradeId) =>
        state.Collection("Students").Where(p => Json.Int(Json.Property(p.Value, "GradeId")) == gradeId).Select(p => (p.Key, p.Value));

    /// <summary>The StudentIds of the grade's stored LeaveApplications whose LeaveDatesString (dates joined by '#') holds the day.</summary>
    private IEnumerable<int> StudentIdsOnLeave(int gradeId, DateTime day) => state.Collection("LeaveApplications").Values
        .Where(l => Json.Int(Json.Property(l, "GradeId")) == gradeId
            && (Json.String(l, "LeaveDatesString") ?? "").Split('#').Any(d => DateTime.TryParse(d, CultureInfo.InvariantCulture, out var date) && date.Date == day.Date))
        .Select(l => Json.Int(Json.Property(l, "StudentId"))).OfType<int>().Distinct();

    private static string StudentName(JsonObject student) =>
        Json.Property(student, "PersonalDetail") is JsonObject person ? FullName(person) : Json.String(student, "Name") ?? "";

    /// <summary>A person's FirstName and LastName, the ones given, joined by a space.</summary>
    private static string FullName(JsonObject person) =>
        string.Join(" ", new[] { Json.String(person, "FirstName"), Json.String(person, "LastName") }.Where(s => !string.IsNullOrEmpty(s)));
}
