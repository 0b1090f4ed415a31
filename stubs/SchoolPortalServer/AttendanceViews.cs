// Stand-in for the school portal web API (not the real server): the attendance lists and monthly
// views, worked out from the "Attendances" records (a grade's, as the app stores them, with GradeDTO.ModelId;
// a branch's staff attendance, as a school's attendance device would post it, with IsStaffAttendance = true,
// BranchId, DateTime and one StudentAttendanceInfoDTOs row per staff member {StudentId = the role record's id,
// Name, StaffTypeName, AttendanceStatus, EntryTime, ExitTime}). Each record is answered with ModelId = its id.
//   GET  Attendances/GetExistingAttendances/{days}/{gradeId}/... -> the grade's attendances (not the staff ones).
//   GET  Attendances/GetExistingStaffAttendances/{days}/{branchId}/... -> the branch's staff attendances.
//        (The history window {days} is not applied.)
//   GET  Attendances/GetStaffAttendanceDetail/{id} -> the stored record with IsNewModel = false; 404 when none.
//   GET  Analytics/GetAttendanceRangeForGrade/{gradeId}, Analytics/GetStaffAttendanceRangeForGrade/{branchId}
//        -> [the first day of each month that holds one of the grade's (branch's staff) attendances], newest first.
//   GET  Analytics/GetStudentsAttendancesForGrade/{gradeId}/{month}/{year}, Analytics/GetStaffAttendancesForBranch/
//        {branchId}/{month}/{year} -> AttendanceMonthlyAnalyticsDto {NumAttendances = the attendances of that month,
//        StudentAttendanceInfoDTOs = their rows, each with DateTime = its attendance's DateTime}.

using System.Globalization;
using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The attendance lists and monthly views; null for any other route.</summary>
    private Reply? AttendanceViewReply(string method, Route route)
    {
        if (method != "GET" || route.Ids.Count == 0) return null;
        if (route.Is("Attendances", "GetExistingAttendances") && route.Ids.Count > 1)
            return Ok(Listed("Attendances", a => !IsStaff(a) && GradeIdOf(a) == route.Ids[1]));
        if (route.Is("Attendances", "GetExistingStaffAttendances") && route.Ids.Count > 1)
            return Ok(Listed("Attendances", a => IsStaff(a) && Json.Int(Json.Property(a, "BranchId")) == route.Ids[1]));
        if (route.Is("Attendances", "GetStaffAttendanceDetail"))
        {
            if (!state.Collection("Attendances").TryGetValue(route.Ids[0], out var record)) return Plain(404, "No such attendance on the stand-in.");
            var answer = Answer(record);
            answer["IsNewModel"] = false;
            return Ok(answer);
        }
        bool staff = route.Is("Analytics", "GetStaffAttendanceRangeForGrade") || route.Is("Analytics", "GetStaffAttendancesForBranch");
        if (!staff && !route.Is("Analytics", "GetAttendanceRangeForGrade") && !route.Is("Analytics", "GetStudentsAttendancesForGrade")) return null;
        var attendances = state.Collection("Attendances").Values
            .Where(a => staff ? IsStaff(a) && Json.Int(Json.Property(a, "BranchId")) == route.Ids[0] : !IsStaff(a) && GradeIdOf(a) == route.Ids[0])
            .Select(a => (Record: a, Date: DateTime.TryParse(Json.String(a, "DateTime"), CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : (DateTime?)null))
            .Where(a => a.Date.HasValue).ToList();
        if (route.Action!.Contains("Range"))
        {
            return Ok(new JsonArray(attendances.Select(a => new DateTime(a.Date!.Value.Year, a.Date.Value.Month, 1)).Distinct().OrderDescending()
                .Select(d => (JsonNode?)d.ToString("yyyy-MM-ddTHH:mm:ss")).ToArray()));
        }
        if (route.Ids.Count < 3) return null;
        var month = attendances.Where(a => a.Date!.Value.Month == route.Ids[1] && a.Date.Value.Year == route.Ids[2]).ToList();
        var rows = month.SelectMany(a => (Json.Property(a.Record, "StudentAttendanceInfoDTOs") as JsonArray ?? []).OfType<JsonObject>().Select(row =>
        {
            var copy = (JsonObject)row.DeepClone();
            copy["DateTime"] = a.Date!.Value.ToString("yyyy-MM-ddTHH:mm:ss");
            return (JsonNode?)copy;
        }));
        return Ok(new JsonObject { ["NumAttendances"] = month.Count, ["StudentAttendanceInfoDTOs"] = new JsonArray(rows.ToArray()) });
    }

    private static bool IsStaff(JsonObject attendance) => Json.Property(attendance, "IsStaffAttendance") is JsonValue v && v.TryGetValue(out bool b) && b;

    private static int? GradeIdOf(JsonObject attendance) =>
        Json.Property(attendance, "GradeDTO") is JsonObject grade ? Json.Int(Json.Property(grade, "ModelId")) : Json.Int(Json.Property(attendance, "GradeId"));
}
