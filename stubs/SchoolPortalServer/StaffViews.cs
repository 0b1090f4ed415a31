// Stand-in for the school portal web API (not the real server): what an administrator's staff
// record and staff grades pages change, worked out on the stored role records (see "Roles and
// branches" at the top of Program.cs). A role record is named by its id (StaffDTO.ModelId).
//   PUT  StaffMembers/UpdateStaffMember/{id} (StaffItemDetailPostDTO): each role record named by
//        UpdatedStaffDTOsForThisMember gets that DTO's FirstName, LastName and ContactNumber; each named by
//        RemovedStaffDTOsForThisMember is removed (with its link to an account; the app deletes a staff
//        member this way, all roles removed); each of AddedStaffDTOsForThisMember is stored as
//        StaffMembers/AddStaffMember stores it. Answers {} (404 when a named role record is not stored).
//   GET  StaffMembers/GetGradesForStaffMember/{staffId}/{branchId}/{role}: the branch's grades (as the grade
//        fee rule answers them) with IsActive and IsSelected = the grade's id is in the role record's "GradeIds".
//   PUT  StaffMembers/UpdateGradesForStaffMember/{staffId} (StaffGradesDetailPostDTO): the role record's
//        GradeIds lose the ModelIds of RemovedGradeDTOsForThisMember and gain those of AddedGradeDTOsForThisMember;
//        answers {} (404 when no such role record).
//   GET  Grades/GetGradeInfo/{gradeId}/{staffId} -> GradeInfoDTO {Subjects = the grade's subjects (SubjectDTO, as the
//        school views give them) with IsActive = kept for this staff member and grade; TeacherRoles = the stored
//        TeacherRoles records (a school posts {"Name": "ClassTeacher"}) as {TeacherRoleId = id, Name, IsPresent}};
//        404 when no such grade.
//   POST Teachers/UpdateTeacherGradeInfo/{staffId} (GradeInfoPostDTO {GradeId, Subjects, TeacherRoles}) -> kept on the
//        role record's "GradeInfo" under the grade's id ({SubjectIds, TeacherRoleIds}); 404 when no such role record.
//   GET  Grades/GetGradeMapping/{gradeId} -> the grade as GradeDTO (as the school views give it, with its GradeMaps);
//        404 when no such grade.
//   POST Grades/SetGradeMapping (GradeDTO {ModelId, GradeMaps}) -> sets GradeMaps of the stored grade; 404 when none.
// The data sanity checks' listings (asked with no token; the key segment is not checked), one row per Teacher role record,
// grade of the branch and subject of its "GradeInfo" (as above); a grade's full name is its Fullname, else "Name SectionName";
// a teacher's email is the record's Email, else that of the account that claimed it:
//   GET  Users/GetStaffInfo/{key}/Teachers/{branchId} -> [StaffWithSubjectsImportHelper {FirstName, LastName, Email,
//        GradeId, GradeName = the grade's full name, SectionName, SubjectId, SubjectName}].
//   GET  Users/GetStaffInfo/{key}/Students/{branchId} -> plain text, a row per gender among the grade's Students (their
//        "Gender" field, else empty) as a line of nine tab-separated fields: the grade's Name, SectionName, SubjectName,
//        teacher's "FirstName LastName", Gender, the grade's full name, the branch's Name, branchId, teacher's email.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The staff record and staff grades rules; null for any other route.</summary>
    private Reply? StaffViewReply(string method, Route route, JsonNode? body)
    {
        if (method == "PUT" && route.Is("StaffMembers", "UpdateStaffMember") && body is JsonObject staffPost)
        {
            var roles = RoleRecords().ToDictionary(r => r.Id);
            var named = (string list) => (Json.Property(staffPost, list) as JsonArray ?? []).OfType<JsonObject>()
                .Select(s => (Dto: s, Id: Json.Int(Json.Property(s, "ModelId")) ?? 0)).ToList();
            if (named("UpdatedStaffDTOsForThisMember").Concat(named("RemovedStaffDTOsForThisMember")).Any(s => !roles.ContainsKey(s.Id)))
                return Plain(404, "No such staff role record on the stand-in.");
            foreach (var (dto, id) in named("UpdatedStaffDTOsForThisMember"))
                foreach (var field in new[] { "FirstName", "LastName", "ContactNumber" })
                    roles[id].Record[field] = Json.String(dto, field);
            foreach (var (_, id) in named("RemovedStaffDTOsForThisMember"))
            {
                state.Collection(roles[id].Collection).Remove(id);
                state.RoleLinks.Remove((roles[id].Collection, id));
            }
            if (named("AddedStaffDTOsForThisMember").Count > 0) AddStaffMember(staffPost);
            return Ok(new JsonObject());
        }
        if (method == "GET" && route.Is("StaffMembers", "GetGradesForStaffMember") && route.Ids.Count > 1)
        {
            var record = RoleRecords().Where(r => r.Id == route.Ids[0]).Select(r => r.Record).FirstOrDefault();
            var mine = (Json.Property(record ?? new JsonObject(), "GradeIds") as JsonArray ?? []).Select(Json.Int).ToHashSet();
            var grades = (JsonArray)GradeFeeReply(method, route, body)!.Json!;
            foreach (var grade in grades.OfType<JsonObject>())
            {
                bool active = mine.Contains(Json.Int(Json.Property(grade, "ModelId")));
                grade["IsActive"] = active;
                grade["IsSelected"] = active;
            }
            return Ok(grades);
        }
        if (method == "PUT" && route.Is("StaffMembers", "UpdateGradesForStaffMember") && route.Ids.Count > 0 && body is JsonObject gradesPost)
        {
            var record = RoleRecords().Where(r => r.Id == route.Ids[^1]).Select(r => r.Record).FirstOrDefault();
            if (record is null) return Plain(404, "No such staff role record on the stand-in.");
            var ids = (string list) => (Json.Property(gradesPost, list) as JsonArray ?? []).OfType<JsonObject>().Select(g => Json.Int(Json.Property(g, "ModelId")));
            var mine = (Json.Property(record, "GradeIds") as JsonArray ?? []).Select(Json.Int)
                .Except(ids("RemovedGradeDTOsForThisMember")).Union(ids("AddedGradeDTOsForThisMember")).OfType<int>();
            record["GradeIds"] = new JsonArray(mine.Select(i => (JsonNode?)i).ToArray());
            return Ok(new JsonObject());
        }
        if (method == "GET" && route.Is("Grades", "GetGradeInfo") && route.Ids.Count > 1)
        {
            if (!state.Collection("Grades").TryGetValue(route.Ids[0], out var grade)) return Plain(404, "No such grade on the stand-in.");
            var record = RoleRecords().Where(r => r.Id == route.Ids[1]).Select(r => r.Record).FirstOrDefault();
            var (keptSubjects, keptRoles) = (GradeInfoIds(record, route.Ids[0], "SubjectIds"), GradeInfoIds(record, route.Ids[0], "TeacherRoleIds"));
            var subjects = SubjectDtos(grade);
            foreach (var subject in subjects.OfType<JsonObject>())
                subject["IsActive"] = Json.Int(Json.Property(subject, "ModelId")) is int subjectId && keptSubjects.Contains(subjectId);
            var roles = state.Collection("TeacherRoles").Select(p => (JsonNode?)new JsonObject
            {
                ["TeacherRoleId"] = p.Key, ["Name"] = Json.String(p.Value, "Name"), ["IsPresent"] = keptRoles.Contains(p.Key),
            });
            return Ok(new JsonObject { ["Subjects"] = subjects, ["TeacherRoles"] = new JsonArray(roles.ToArray()) });
        }
        if (method == "POST" && route.Is("Teachers", "UpdateTeacherGradeInfo") && route.Ids.Count > 0 && body is JsonObject info)
        {
            var record = RoleRecords().Where(r => r.Id == route.Ids[0]).Select(r => r.Record).FirstOrDefault();
            if (record is null) return Plain(404, "No such staff role record on the stand-in.");
            var ids = (string list, string id) => new JsonArray((Json.Property(info, list) as JsonArray ?? []).OfType<JsonObject>()
                .Select(x => Json.Int(Json.Property(x, id))).OfType<int>().Select(i => (JsonNode?)i).ToArray());
            if (Json.Property(record, "GradeInfo") is not JsonObject gradeInfo) record["GradeInfo"] = gradeInfo = new JsonObject();
            gradeInfo[(Json.Int(Json.Property(info, "GradeId")) ?? 0).ToString()] = new JsonObject
            {
                ["SubjectIds"] = ids("Subjects", "ModelId"), ["TeacherRoleIds"] = ids("TeacherRoles", "TeacherRoleId"),
            };
            return Ok(new JsonObject());
        }
        if (method == "GET" && route.Is("Users", "GetStaffInfo") && route.Segments.Count > 4 && route.Ids.Count > 0)
        {
            int branchId = route.Ids[^1];
            var rows = GradesOf(branchId).SelectMany(g => RoleRecords().Where(r => r.Role == "Teacher").SelectMany(t => GradeInfoIds(t.Record, g.Id, "SubjectIds").Select(subjectId => (
                Grade: g.Record, GradeId: g.Id, Teacher: t.Record, SubjectId: subjectId, SubjectName: NameOf("Subjects", subjectId),
                FullName: Json.String(g.Record, "Fullname") ?? Json.String(GradeDto(g.Id, g.Record), "Name"),
                Email: Json.String(t.Record, "Email") ?? state.Accounts.Values.FirstOrDefault(a => a.ApplicationUserId == state.RoleLinks.GetValueOrDefault((t.Collection, t.Id)))?.Email)))).ToList();
            if (route.Segments[3].Equals("Teachers", StringComparison.OrdinalIgnoreCase))
                return Ok(new JsonArray(rows.Select(r => (JsonNode?)new JsonObject
                {
                    ["FirstName"] = Json.String(r.Teacher, "FirstName"), ["LastName"] = Json.String(r.Teacher, "LastName"), ["Email"] = r.Email, ["GradeId"] = r.GradeId,
                    ["GradeName"] = r.FullName, ["SectionName"] = Json.String(r.Grade, "SectionName"), ["SubjectId"] = r.SubjectId, ["SubjectName"] = r.SubjectName,
                }).ToArray()));
            return Plain(200, string.Join('\n', rows.SelectMany(r => StudentsOf(r.GradeId).Select(s => Json.String(s.Record, "Gender") ?? "").Distinct()
                .Select(gender => string.Join('\t', Json.String(r.Grade, "Name"), Json.String(r.Grade, "SectionName"), r.SubjectName, FullName(r.Teacher), gender,
                    r.FullName, NameOf("Branches", branchId), branchId, r.Email)))));
        }
        if (method == "GET" && route.Is("Grades", "GetGradeMapping") && route.Ids.Count > 0)
        {
            return state.Collection("Grades").TryGetValue(route.Ids[0], out var grade) ? Ok(GradeDto(route.Ids[0], grade)) : Plain(404, "No such grade on the stand-in.");
        }
        if (method == "POST" && route.Is("Grades", "SetGradeMapping") && body is JsonObject mapping)
        {
            if (!state.Collection("Grades").TryGetValue(Json.Int(Json.Property(mapping, "ModelId")) ?? 0, out var grade)) return Plain(404, "No such grade on the stand-in.");
            grade["GradeMaps"] = Json.Property(mapping, "GradeMaps")?.DeepClone();
            return Ok(new JsonObject());
        }
        return null;
    }

    /// <summary>The ids a role record's "GradeInfo" keeps for a grade in one of its lists (SubjectIds, TeacherRoleIds); none when it keeps none.</summary>
    private static HashSet<int> GradeInfoIds(JsonObject? record, int gradeId, string list)
    {
        var kept = Json.Property(Json.Property(record ?? new JsonObject(), "GradeInfo") as JsonObject ?? new JsonObject(), gradeId.ToString()) as JsonObject;
        return (Json.Property(kept ?? new JsonObject(), list) as JsonArray ?? []).Select(Json.Int).OfType<int>().ToHashSet();
    }
}
