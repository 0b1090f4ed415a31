// Stand-in for the school portal web API (not the real server): the assignment views, worked out
// from the school's records (Schools, Branches, AppPolicies, Grades, Subjects, the role records)
// and the assignments the app stored (POST Assignments/PostNewAssignment: AssignmentDetailPostDTO
// {CurrentGradeId, CurrentSubjectId, DateTimeString, TestDateTimeString, AllAssignmentDetails,
// AssignmentType, UploadIds, LearningSlideIds}, kept in "Assignments" by the generic rule).
//   GET Assignments/GetNewAssignmentDTO/{branchId}/{role} -> a new AssignmentDetailDTO of the branch
//       {IsNewAssignment, BranchId, BranchName, SchoolName, GradeSelectionDTO {Grades}, SubjectSelectionDTO
//       {Subjects}}: Grades = the branch's Grades as GradeDTO (Name = "Name SectionName", SubjectIds = the
//       grade's SubjectIds, else every subject) when the caller has a role record of that role in the
//       branch, else none; Subjects = all Subjects; LearningSlideIds = [] (a new assignment has no slides yet).
//   GET Assignments/GetAssignmentsForGrade/{role}/{days}/{gradeId} -> AssignmentItemsDTO {AssignmentDTOs}:
//       the stored Assignments whose CurrentGradeId is gradeId, as AssignmentDTO {Id, SubjectName, GradeName,
//       BranchId, BranchName = the branch's AppPolicies BranchFullName (else its Name), DateTime,
//       AssignmentType}. The history in days is the real server's filter; not applied.
//   GET Assignments/GetExistingAssignmentDTO/{id}/{role} -> the stored assignment as AssignmentDetailDTO
//       {AssignmentId = id, its dates parsed, texts, type, Uploads, the branch's grades and all subjects with
//       its grade and subject current}; 404 when there is none.

using System.Globalization;
using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The assignment views; null for any other route.</summary>
    private Reply? AssignmentViewReply(string method, Route route, Account? caller)
    {
        if (method != "GET" || !route.Is("Assignments")) return null;
        if (route.Is("Assignments", "GetNewAssignmentDTO") && route.Ids.Count > 0 && caller is not null)
        {
            int branchId = route.Ids[0];
            string? role = route.Segments.Count > 3 ? route.Segments[3] : null;
            bool mine = LinkedRoleRecords(caller).Any(r => r.Role.Equals(role, StringComparison.OrdinalIgnoreCase) && BranchIds(r.Record).Contains(branchId));
            var detail = AssignmentForm(branchId, mine);
            detail["IsNewAssignment"] = true;
            detail["LearningSlideIds"] = new JsonArray();
            return Ok(detail);
        }
        if (route.Is("Assignments", "GetAssignmentsForGrade") && route.Ids.Count > 0)
        {
            int gradeId = route.Ids[^1];
            var items = state.Collection("Assignments").Where(a => Json.Int(Json.Property(a.Value, "CurrentGradeId")) == gradeId).Select(a =>
            {
                var grade = state.Collection("Grades").GetValueOrDefault(gradeId) ?? new JsonObject();
                int branchId = Json.Int(Json.Property(grade, "BranchId")) ?? 0;
                return (JsonNode?)new JsonObject
                {
                    ["Id"] = a.Key, ["ModelId"] = a.Key, ["BranchId"] = branchId, ["BranchName"] = BranchFullName(branchId),
                    ["GradeName"] = Json.String(GradeDto(gradeId, grade), "Name"),
                    ["SubjectName"] = NameOf("Subjects", Json.Int(Json.Property(a.Value, "CurrentSubjectId")) ?? 0),
                    ["DateTime"] = AssignmentDate(a.Value, "DateTimeString"), ["AssignmentType"] = Json.Property(a.Value, "AssignmentType")?.DeepClone(),
                };
            });
            return Ok(new JsonObject { ["AssignmentDTOs"] = new JsonArray(items.ToArray()) });
        }
        if (route.Is("Assignments", "GetExistingAssignmentDTO") && route.Ids.Count > 0)
        {
            if (!state.Collection("Assignments").TryGetValue(route.Ids[0], out var stored)) return Plain(404, "No such assignment on the stand-in.");
            var assignment = Answer(stored);
            int gradeId = Json.Int(Json.Property(stored, "CurrentGradeId")) ?? 0;
            int branchId = Json.Int(Json.Property(state.Collection("Grades").GetValueOrDefault(gradeId) ?? new JsonObject(), "BranchId")) ?? 0;
            var detail = AssignmentForm(branchId, true);
            detail["AssignmentId"] = route.Ids[0];
            ((JsonObject)detail["GradeSelectionDTO"]!)["CurrentGradeId"] = gradeId;
            ((JsonObject)detail["SubjectSelectionDTO"]!)["CurrentSubjectId"] = Json.Int(Json.Property(stored, "CurrentSubjectId"));
            detail["DateTime"] = AssignmentDate(stored, "DateTimeString");
            detail["TestDateTime"] = AssignmentDate(stored, "TestDateTimeString");
            foreach (string name in new[] { "AllAssignmentDetails", "AssignmentType", "LearningSlideIds", "UploadIds", "Uploads" })
                detail[name] = Json.Property(assignment, name)?.DeepClone();
            return Ok(detail);
        }
        return null;
    }

    /// <summary>An AssignmentDetailDTO of the branch: its names, its grades (when <paramref name="withGrades"/>) and all subjects.</summary>
    private JsonObject AssignmentForm(int branchId, bool withGrades)
    {
        var branch = state.Collection("Branches").GetValueOrDefault(branchId);
        var subjects = SubjectDtos(null);
        var grades = withGrades ? GradesOf(branchId).Select(g =>
        {
            var dto = GradeDto(g.Id, g.Record);
            dto["SubjectIds"] = new JsonArray(SubjectDtos(g.Record).Select(s => (JsonNode?)Json.Int(Json.Property((JsonObject)s!, "ModelId"))).ToArray());
            return (JsonNode?)dto;
        }) : [];
        return new JsonObject
        {
            ["BranchId"] = branchId, ["BranchName"] = branch is null ? null : Json.String(branch, "Name"),
            ["SchoolName"] = branch is null ? null : NameOf("Schools", Json.Int(Json.Property(branch, "SchoolId")) ?? 0),
            ["GradeSelectionDTO"] = new JsonObject { ["Grades"] = new JsonArray(grades.ToArray()) },
            ["SubjectSelectionDTO"] = new JsonObject { ["Subjects"] = subjects },
        };
    }

    private string? BranchFullName(int branchId) =>
        state.Collection("AppPolicies").Values.Where(p => Json.Int(Json.Property(p, "BranchId")) == branchId).Select(p => Json.String(p, "BranchFullName")).FirstOrDefault()
        ?? NameOf("Branches", branchId);

    /// <summary>A stored "dd-MM-yyyy hh:mm tt" date (AppConfig.DateTimeStringFormat) as a JSON date, or null.</summary>
    private static JsonNode? AssignmentDate(JsonObject record, string name) =>
        DateTime.TryParseExact(Json.String(record, name), "dd-MM-yyyy hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? JsonValue.Create(date) : null;
}
