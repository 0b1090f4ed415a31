// Stand-in for the school portal web API (not the real server): a parent's children, and the
// lost-property routes, worked out from the records posted (the school's data and what the app stored).
//
// A parent's children: the stored Students records whose "ParentId" is the id of a Parents role
// record linked to the caller (the school posts a student with its parent's record id, as the real
// server's Parent.Students holds them).
//   POST Students/AddStudent/ with a FatherPhoneNumber -> the student is stored with ParentId = its father: the Parents
//        role record of the grade's branch whose ContactNumber is that number (spaces dropped), else a new one {FirstName,
//        LastName (from FatherName), ContactNumber, BranchId, a new random 12-digit AuthCode}; answers that AuthCode as
//        plain text (the code the app texts to the father; entered in Add Roles it links the record). Others as any record.
//   GET  Students/GetStudentInfoForParent -> [StudentInfoDTO {ModelId, Name, ParentId, GradeId, GradeName
//        ("Name SectionName"), SectionName, BranchId, BranchName, BranchSchoolName, FamilyId}] of the children.
//   GET  Students/GetAllStudentsForParent -> the children's Students records, each with its Grade (and the
//        Grade's Branch and School), as any single record.
//   GET  Students/GetAllStudentsForParentSchoolPickup -> [ParentSchoolPickupDTO {StudentId, StudentFullname, GradeId,
//        StudentGradeFullname (the grade's Fullname), Latitude, Longitude, PickupRadius (its branch's)}] of the children.
// Lost property (records of "LostAndFounds", as the app posts them: LostAndFoundPostDTO):
//   GET  LostAndFounds/GetNewLostAndFoundForm/{role}/{index} -> a new LostAndFoundDetailDTO {IsNewModel,
//        ItemType (index 1 = Lost, else Found), Students = the caller's children (for a Parent), Branches =
//        [{BranchId, BranchName = the AppPolicies BranchFullName, else the branch's Name}] of the caller's
//        role records of that role}.
//   GET  LostAndFounds/GetExistingLostAndFounds/{role}/{days}/{index} -> [LostAndFoundItemDTO {ModelId, Name =
//        Title, DateTime (from DateTimeString), Status, ItemType, ImageURL = its first upload's Url, or ""}]
//        of the stored records of that item type (the role and history window are not applied).
//   GET  LostAndFounds/GetLostAndFoundDetail/{id}/{role} -> the record as LostAndFoundDetailDTO: DateTime,
//        BranchName, StudentName, GradeName (of its StudentId), ImageUrl (first upload), ClaimingStudents.
//   PUT  LostAndFounds/ClaimDisputeOrResolveFoundItem/{id} (LostAndFoundClaimOrResolveDTO) -> a claim
//        (Status Claimed) adds its StudentId to the record's ClaimingStudentIds and sets Status Claimed,
//        or Disputed when another student had claimed it; any other status is set as sent (with its
//        StudentId when given). Answers the status applied (a number), 404 for an unknown record.
//   GET  LostAndFounds/GetDisputeClaimants/{id} -> the record's claiming students as StudentInfoDTO.
// Leave applications (records of "LeaveApplications" and "StaffLeaveApplications", as the app posts them:
// LeaveApplicationPostDTO; its ParentId is the applicant's record: a parent's, or a staff member's role record):
//   GET  LeaveApplications/GetNewApplicationForm -> a new LeaveApplicationDetailDTO {IsNewModel, Students = the
//        caller's children}.
//   GET  StaffLeaveApplications/GetNewStaffLeaveApplicationForm/{role}/{branchId} -> a new one for the caller's
//        own leave {IsNewModel, StaffLeaveApplicationType Personal, ParentId = the caller's role record of that
//        role in that branch, BranchName, BranchSchoolName}.
//   A student's applications the caller sees in a role: a Parent's, those of the caller's children; a staff
//   role's, those whose GradeId is a grade of a branch of the caller's role records of that role.
//   A staff member's applications of type Personal: those whose ParentId is a role record of the caller; of
//   type Staff: those whose ParentId is a role record of that branch.
//   GET  LeaveApplications/GetLeaveApplicationsDateRangeForRoleWithCounts/{role}, and
//        StaffLeaveApplications/GetStaffLeaveApplicationsDateRangeForRoleWithCounts/{branchId}/{type}
//        -> [{Item1 = a day ("yyyy-MM-dd") an application was sent on, Item2 = how many}] of those seen.
//   GET  LeaveApplications/GetGradesDictionaryForLeaveApplicationsOnDate/{role}/{day} -> [LeaveApplicationsPerGrade
//        {StaffGradeDTO = the grade (Name "Name SectionName", its SectionName and GradeInitials = its Initials), LeaveApplicationItemDTOs}] of those sent that day.
//   GET  StaffLeaveApplications/GetStaffLeaveApplicationsOnDate/{day}/{branchId}/{type} -> [LeaveApplicationItemDTO].
//        An item: {ModelId, DateTime (from DateTimeString), StudentName (the student's, or the staff member's
//        name), GradeName, Status}.
//   GET  LeaveApplications/GetLeaveApplicationDetail/{id}, StaffLeaveApplications/GetStaffLeaveApplicationDetail/{id}
//        -> the record as LeaveApplicationDetailDTO: DateTime, StudentName, GradeName, BranchName,
//        BranchSchoolName (and StaffLeaveApplicationType: Personal when the caller applied, else Staff).

using System.Globalization;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    private const int LostStatusClaimed = 1, LostStatusDisputed = 2;

    /// <summary>The family and lost-property views; null for any other route.</summary>
    private Reply? LeaveAndLostPropertyReply(string method, Route route, JsonNode? body, Account? caller)
    {
        if (caller is null) return null;
        if (method == "GET" && route.Is("Students", "GetStudentInfoForParent"))
            return Ok(new JsonArray(ChildrenOf(caller).Select(s => (JsonNode?)StudentInfo(s.Id, s.Record)).ToArray()));
        if (method == "GET" && route.Is("Students", "GetAllStudentsForParent"))
            return Ok(new JsonArray(ChildrenOf(caller).Select(s => { var copy = WithReferences(Answer(s.Record), 3); copy["Id"] = s.Id; return (JsonNode?)copy; }).ToArray()));
        if (method == "GET" && route.Is("Students", "GetAllStudentsForParentSchoolPickup"))
            return Ok(new JsonArray(ChildrenOf(caller).Select(s => (JsonNode?)PickupInfo(s.Id, s.Record)).ToArray()));
        if (method == "POST" && route.Is("Students", "AddStudent") && body is JsonObject newStudent && !string.IsNullOrEmpty(Json.String(newStudent, "FatherPhoneNumber")))
            return Plain(200, AddStudentWithFather(newStudent));
        if (route.Is("LeaveApplications") || route.Is("StaffLeaveApplications")) return method == "GET" ? LeaveReply(route, caller) : null;
        if (!route.Is("LostAndFounds")) return null;

        var items = state.Collection("LostAndFounds");
        if (method == "GET" && route.Is("LostAndFounds", "GetNewLostAndFoundForm") && route.Segments.Count > 3)
        {
            string role = route.Segments[2];
            var branches = LinkedRoleRecords(caller).Where(r => r.Role.Equals(role, StringComparison.OrdinalIgnoreCase))
                .SelectMany(r => BranchIds(r.Record)).Distinct()
                .Select(id => (JsonNode?)new JsonObject { ["BranchId"] = id, ["BranchName"] = BranchFullName(id) });
            var students = role.Equals("Parent", StringComparison.OrdinalIgnoreCase)
                ? ChildrenOf(caller).Select(s => (JsonNode?)StudentInfo(s.Id, s.Record)) : [];
            return Ok(new JsonObject
            {
                ["IsNewModel"] = true, ["ModelId"] = 0, ["ReporterRole"] = role, ["DateTime"] = DateTime.Now,
                ["ItemType"] = route.Segments[3] == "1" ? 0 : 1, ["Status"] = 0,
                ["Students"] = new JsonArray(students.ToArray()), ["Branches"] = new JsonArray(branches.ToArray()),
            });
        }
        if (method == "GET" && route.Is("LostAndFounds", "GetExistingLostAndFounds") && route.Ids.Count > 0)
        {
            int itemType = route.Ids[^1] == 1 ? 0 : 1;
            return Ok(new JsonArray(items.Where(p => (Json.Int(Json.Property(p.Value, "ItemType")) ?? 0) == itemType).Select(p => (JsonNode?)new JsonObject
            {
                ["ModelId"] = p.Key, ["Name"] = Json.String(p.Value, "Title"), ["DateTime"] = ReportedAt(p.Value),
                ["Status"] = Json.Int(Json.Property(p.Value, "Status")) ?? 0, ["ItemType"] = itemType, ["ImageURL"] = FirstUploadUrl(p.Value),
            }).ToArray()));
        }
        if (method == "GET" && route.Is("LostAndFounds", "GetLostAndFoundDetail") && route.Ids.Count > 0)
        {
            if (!items.TryGetValue(route.Ids[0], out var item)) return Plain(404, "No such record on the stand-in.");
            var detail = Answer(item);
            detail["ModelId"] = route.Ids[0];
            detail["DateTime"] = ReportedAt(item);
            detail["ImageUrl"] = FirstUploadUrl(item);
            detail["BranchName"] = Json.Int(Json.Property(item, "BranchId")) is int branchId ? BranchFullName(branchId) : null;
            if (Json.Int(Json.Property(item, "StudentId")) is int studentId && state.Collection("Students").TryGetValue(studentId, out var student))
            {
                var info = StudentInfo(studentId, student);
                detail["StudentName"] = Json.String(info, "Name");
                detail["GradeName"] = Json.String(info, "GradeName");
                detail["GradeId"] = Json.Int(Json.Property(info, "GradeId"));
            }
            detail["ClaimingStudents"] = Claimants(item);
            return Ok(detail);
        }
        if (method == "GET" && route.Is("LostAndFounds", "GetDisputeClaimants") && route.Ids.Count > 0)
        {
            return items.TryGetValue(route.Ids[0], out var item) ? Ok(Claimants(item)) : Plain(404, "No such record on the stand-in.");
        }
        if (method == "PUT" && route.Is("LostAndFounds", "ClaimDisputeOrResolveFoundItem") && route.Ids.Count > 0 && body is JsonObject change)
        {
            if (!items.TryGetValue(route.Ids[^1], out var item)) return Plain(404, "No such record on the stand-in.");
            int status = Json.Int(Json.Property(change, "Status")) ?? 0;
            int? studentId = Json.Int(Json.Property(change, "StudentId"));
            if (status == LostStatusClaimed)
            {
                var claimants = Json.Property(item, "ClaimingStudentIds") as JsonArray ?? new JsonArray();
                if (claimants.Select(Json.Int).Any(id => id != studentId)) status = LostStatusDisputed;
                if (studentId.HasValue) claimants.Add(studentId.Value);
                item["ClaimingStudentIds"] = claimants;
            }
            else if (studentId.HasValue)
            {
                item["StudentId"] = studentId.Value;
            }
            item["Status"] = status;
            return Plain(200, status.ToString());
        }
        return null;
    }

    /// <summary>The leave application views (GET); null for any other route.</summary>
    private Reply? LeaveReply(Route route, Account caller)
    {
        bool staff = route.Is("StaffLeaveApplications");
        var records = state.Collection(staff ? "StaffLeaveApplications" : "LeaveApplications");
        var roles = LinkedRoleRecords(caller).ToList();
        if (route.Is("LeaveApplications", "GetNewApplicationForm"))
        {
            return Ok(new JsonObject { ["IsNewModel"] = true, ["ModelId"] = 0, ["Status"] = 0, ["DateTime"] = DateTime.Now,
                ["Students"] = new JsonArray(ChildrenOf(caller).Select(s => (JsonNode?)StudentInfo(s.Id, s.Record)).ToArray()) });
        }
        if (route.Is("StaffLeaveApplications", "GetNewStaffLeaveApplicationForm") && route.Segments.Count > 2 && route.Ids.Count > 0)
        {
            var own = roles.FirstOrDefault(r => r.Role.Equals(route.Segments[2], StringComparison.OrdinalIgnoreCase) && BranchIds(r.Record).Contains(route.Ids[0]));
            var branch = state.Collection("Branches").GetValueOrDefault(route.Ids[0]);
            return Ok(new JsonObject { ["IsNewModel"] = true, ["ModelId"] = 0, ["Status"] = 0, ["DateTime"] = DateTime.Now, ["StaffLeaveApplicationType"] = 0,
                ["ParentId"] = own.Id, ["Students"] = new JsonArray(), ["BranchName"] = NameOf("Branches", route.Ids[0]),
                ["BranchSchoolName"] = branch is null ? null : NameOf("Schools", Json.Int(Json.Property(branch, "SchoolId")) ?? 0) });
        }

        // The applications the caller sees on this route.
        IEnumerable<(int Id, JsonObject Record)> seen;
        if (staff && route.Ids.Count > 0)
        {
            int branchId = route.Ids[0];
            bool personal = route.Segments[^1].Equals("Personal", StringComparison.OrdinalIgnoreCase);
            var applicants = (personal ? roles : RoleRecords().Where(r => BranchIds(r.Record).Contains(branchId)))
                .Where(r => BranchIds(r.Record).Contains(branchId)).Select(r => r.Id).ToHashSet();
            seen = records.Where(p => Json.Int(Json.Property(p.Value, "ParentId")) is int id && applicants.Contains(id)).Select(p => (p.Key, p.Value));
        }
        else if (!staff && route.Segments.Count > 2)
        {
            string role = route.Segments[2];
            var children = ChildrenOf(caller).Select(c => c.Id).ToHashSet();
            var branches = roles.Where(r => r.Role.Equals(role, StringComparison.OrdinalIgnoreCase)).SelectMany(r => BranchIds(r.Record)).ToHashSet();
            seen = records.Where(p => role.Equals("Parent", StringComparison.OrdinalIgnoreCase)
                    ? Json.Int(Json.Property(p.Value, "StudentId")) is int s && children.Contains(s)
                    : Json.Int(Json.Property(p.Value, "GradeId")) is int g && state.Collection("Grades").TryGetValue(g, out var grade)
                      && Json.Int(Json.Property(grade, "BranchId")) is int b && branches.Contains(b))
                .Select(p => (p.Key, p.Value));
        }
        else seen = [];
        string Day(JsonObject r) => ReportedAt(r)?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) ?? "";

        if (route.ActionStartsWith("GetLeaveApplicationsDateRange") || route.ActionStartsWith("GetStaffLeaveApplicationsDateRange"))
        {
            return Ok(new JsonArray(seen.GroupBy(p => Day(p.Record)).OrderBy(g => g.Key)
                .Select(g => (JsonNode?)new JsonObject { ["Item1"] = g.Key, ["Item2"] = g.Count() }).ToArray()));
        }
        if (route.Is("LeaveApplications", "GetGradesDictionaryForLeaveApplicationsOnDate") && route.Segments.Count > 3)
        {
            return Ok(new JsonArray(seen.Where(p => Day(p.Record) == route.Segments[3]).GroupBy(p => Json.Int(Json.Property(p.Record, "GradeId")) ?? 0)
                .Select(g => (JsonNode?)new JsonObject
                {
                    ["StaffGradeDTO"] = state.Collection("Grades").TryGetValue(g.Key, out var grade)
                        ? StaffGrade(g.Key, grade)
                        : new JsonObject { ["ModelId"] = g.Key },
                    ["LeaveApplicationItemDTOs"] = new JsonArray(g.Select(p => (JsonNode?)LeaveItem(p.Id, p.Record, false)).ToArray()),
                }).ToArray()));
        }
        if (route.Is("StaffLeaveApplications", "GetStaffLeaveApplicationsOnDate") && route.Segments.Count > 2)
        {
            return Ok(new JsonArray(seen.Where(p => Day(p.Record) == route.Segments[2]).Select(p => (JsonNode?)LeaveItem(p.Id, p.Record, true)).ToArray()));
        }
        if ((route.Is("LeaveApplications", "GetLeaveApplicationDetail") || route.Is("StaffLeaveApplications", "GetStaffLeaveApplicationDetail")) && route.Ids.Count > 0)
        {
            if (!records.TryGetValue(route.Ids[0], out var record)) return Plain(404, "No such record on the stand-in.");
            var detail = LeaveItem(route.Ids[0], record, staff);
            foreach (var (key, value) in Answer(record)) detail[key] ??= value?.DeepClone();
            var applicant = staff ? RoleRecords().FirstOrDefault(r => r.Id == Json.Int(Json.Property(record, "ParentId"))) : default;
            int? branchId = staff ? BranchIds(applicant.Record ?? new JsonObject()).FirstOrDefault()
                : Json.Int(Json.Property(state.Collection("Grades").GetValueOrDefault(Json.Int(Json.Property(record, "GradeId")) ?? 0) ?? new JsonObject(), "BranchId"));
            var branch = branchId.HasValue ? state.Collection("Branches").GetValueOrDefault(branchId.Value) : null;
            detail["BranchName"] = branch is null ? null : Json.String(branch, "Name");
            detail["BranchSchoolName"] = branch is null ? null : NameOf("Schools", Json.Int(Json.Property(branch, "SchoolId")) ?? 0);
            if (staff) detail["StaffLeaveApplicationType"] = roles.Any(r => r.Id == applicant.Id) ? 0 : 1;
            return Ok(detail);
        }
        return null;
    }

    /// <summary>A grade as StaffGradeDTO: its GradeDTO with its SectionName and GradeInitials.</summary>
    private static JsonObject StaffGrade(int id, JsonObject grade)
    {
        var dto = GradeDto(id, grade);
        dto["SectionName"] = Json.String(grade, "SectionName") ?? "";
        dto["GradeInitials"] = Json.String(grade, "Initials");
        return dto;
    }

    /// <summary>A leave application as LeaveApplicationItemDTO: the student's (or staff member's) name and grade.</summary>
    private JsonObject LeaveItem(int id, JsonObject record, bool staff)
    {
        int? applicantId = Json.Int(Json.Property(record, "ParentId")), studentId = Json.Int(Json.Property(record, "StudentId"));
        var applicant = staff ? RoleRecords().FirstOrDefault(r => r.Id == applicantId).Record : null;
        var student = !staff && studentId.HasValue ? state.Collection("Students").GetValueOrDefault(studentId.Value) : null;
        var info = student is null ? null : StudentInfo(studentId!.Value, student);
        return new JsonObject
        {
            ["ModelId"] = id, ["DateTime"] = ReportedAt(record), ["Status"] = Json.Int(Json.Property(record, "Status")) ?? 0,
            ["StudentName"] = applicant is not null ? $"{Json.String(applicant, "FirstName")} {Json.String(applicant, "LastName")}" : info is null ? null : Json.String(info, "Name"),
            ["GradeName"] = info is null ? Json.String(record, "GradeName") : Json.String(info, "GradeName"),
        };
    }

    /// <summary>Stores a new student under its father's Parents record of the grade's branch (new when the number has none); its AuthCode.</summary>
    private string AddStudentWithFather(JsonObject student)
    {
        string phone = Json.String(student, "FatherPhoneNumber")!.Replace(" ", "");
        int branchId = PlaceOf(student).BranchId ?? 0;
        var father = RoleRecords().FirstOrDefault(r => r.Collection == "Parents" && BranchIds(r.Record).Contains(branchId)
            && Json.String(r.Record, "ContactNumber")?.Replace(" ", "") == phone).Record;
        if (father is null)
        {
            string code;
            do code = string.Concat(Enumerable.Range(0, 12).Select(_ => RandomNumberGenerator.GetInt32(10)));
            while (RoleRecords().Any(r => Json.String(r.Record, "AuthCode") == code));
            var name = (Json.String(student, "FatherName") ?? "").Split(' ', 2);
            father = new JsonObject
            {
                ["FirstName"] = name[0], ["LastName"] = name.ElementAtOrDefault(1), ["ContactNumber"] = Json.String(student, "FatherPhoneNumber"),
                ["AuthCode"] = code, ["BranchId"] = branchId,
            };
            state.Add("Parents", father);
        }
        student["ParentId"] = Json.RecordId(father);
        state.Add("Students", student);
        return Json.String(father, "AuthCode")!;
    }

    /// <summary>The Students whose ParentId is one of the caller's linked Parents role records.</summary>
    private IEnumerable<(int Id, JsonObject Record)> ChildrenOf(Account caller)
    {
        var parents = LinkedRoleRecords(caller).Where(r => r.Collection == "Parents").Select(r => r.Id).ToHashSet();
        return state.Collection("Students").Where(p => Json.Int(Json.Property(p.Value, "ParentId")) is int id && parents.Contains(id)).Select(p => (p.Key, p.Value));
    }

    /// <summary>A student as StudentInfoDTO, with its grade, branch and school names.</summary>
    private JsonObject StudentInfo(int id, JsonObject student)
    {
        var (gradeId, grade, branchId, branch) = PlaceOf(student);
        return new JsonObject
        {
            ["ModelId"] = id, ["Name"] = StudentName(student), ["ParentId"] = Json.Int(Json.Property(student, "ParentId")) ?? 0,
            ["GradeId"] = gradeId, ["GradeName"] = grade is null ? null : Json.String(GradeDto(gradeId!.Value, grade), "Name"),
            ["SectionName"] = grade is null ? null : Json.String(grade, "SectionName"), ["BranchId"] = branchId,
            ["BranchName"] = branch is null ? null : Json.String(branch, "Name"),
            ["BranchSchoolName"] = branch is null ? null : NameOf("Schools", Json.Int(Json.Property(branch, "SchoolId")) ?? 0),
            ["FamilyId"] = Json.String(student, "FamilyId"),
        };
    }

    /// <summary>A student's grade (its GradeId) and branch (the grade's, else the student's BranchId).</summary>
    private (int? GradeId, JsonObject? Grade, int? BranchId, JsonObject? Branch) PlaceOf(JsonObject student)
    {
        int? gradeId = Json.Int(Json.Property(student, "GradeId"));
        var grade = gradeId.HasValue ? state.Collection("Grades").GetValueOrDefault(gradeId.Value) : null;
        int? branchId = grade is null ? Json.Int(Json.Property(student, "BranchId")) : Json.Int(Json.Property(grade, "BranchId"));
        return (gradeId, grade, branchId, branchId.HasValue ? state.Collection("Branches").GetValueOrDefault(branchId.Value) : null);
    }

    /// <summary>A child as ParentSchoolPickupDTO: its grade's full name and its branch's pickup area.</summary>
    private JsonObject PickupInfo(int id, JsonObject student)
    {
        var (gradeId, grade, _, place) = PlaceOf(student);
        var branch = place ?? new JsonObject();
        return new JsonObject
        {
            ["StudentId"] = id, ["StudentFullname"] = StudentName(student), ["GradeId"] = gradeId,
            ["StudentGradeFullname"] = grade is null ? null : Json.String(grade, "Fullname"),
            ["Latitude"] = Json.Property(branch, "Latitude")?.DeepClone() ?? 0,
            ["Longitude"] = Json.Property(branch, "Longitude")?.DeepClone() ?? 0,
            ["PickupRadius"] = Json.Property(branch, "PickupRadius")?.DeepClone() ?? 0,
        };
    }

    private JsonArray Claimants(JsonObject item) => new((Json.Property(item, "ClaimingStudentIds") as JsonArray ?? []).Select(Json.Int)
        .Where(id => id.HasValue && state.Collection("Students").ContainsKey(id.Value)).Distinct()
        .Select(id => (JsonNode?)StudentInfo(id!.Value, state.Collection("Students")[id.Value])).ToArray());

    private static DateTime? ReportedAt(JsonObject item) =>
        DateTime.TryParseExact(Json.String(item, "DateTimeString"), "dd-MM-yyyy hh:mm tt", CultureInfo.InvariantCulture, DateTimeStyles.None, out var at) ? at : null;

    private string FirstUploadUrl(JsonObject item) =>
        (Json.Property(Answer(item), "Uploads") as JsonArray)?.OfType<JsonObject>().Select(u => Json.String(u, "Url")).FirstOrDefault() ?? "";
}
