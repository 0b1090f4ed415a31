using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Tests;

/// <summary>
/// A branch's staff attendance, which the real server keeps from the staff's own check-in and
/// check-out (a school's attendance device): posted through the stand-in's own API as two days
/// of November 2025 with each staff member's entry and exit times. Tara Khan is present on the
/// 3rd and absent on the 4th; Adam Ali is present on both. With editing set, the branch's app
/// policy lets administrators edit staff attendances.
/// </summary>
public static partial class SchoolData
{
    public static async Task<int[]> PostStaffAttendances(string address, Posted school, bool editing = false)
    {
        var (comms, jwt) = await BackOffice(address);
        async Task<JArray> All(string collection) => JArray.Parse((await comms.GetEntityAsJSON(collection, jwt)).Object);

        if (editing)
        {
            var policy = (JObject)(await All("AppPolicies")).First(p => (int)p["BranchId"] == school.BranchId);
            policy["EnableAdminEditingOfStaffAttendances"] = true;
            await comms.PutEntity(policy, "AppPolicies/" + Id(policy), jwt);
        }
        int tara = Id((JObject)(await All("Teachers")).First(t => (string)t["AuthCode"] == school.TeacherCode));
        int adam = Id((JObject)(await All("SchoolAdmins")).First(t => (string)t["AuthCode"] == school.AdminCode));
        object Row(int id, string name, string role, int status, string entry, string exit) =>
            new { StudentId = id, Name = name, StaffTypeName = role, AttendanceStatus = status, EntryTime = entry, ExitTime = exit };
        var ids = new List<int>();
        foreach (var (day, taraStatus) in new[] { (3, 0), (4, 1) })
        {
            var attendance = new
            {
                IsStaffAttendance = true, BranchId = school.BranchId, DateTime = $"2025-11-0{day}T08:00:00", PresentPercentage = taraStatus == 0 ? 100 : 50,
                GradeDTO = new { ModelId = school.BranchId, Name = "Main Campus" },
                StudentAttendanceInfoDTOs = new[]
                {
                    Row(tara, "Tara Khan", "Teacher", taraStatus, taraStatus == 0 ? "07:55:00" : null, taraStatus == 0 ? "14:05:00" : null),
                    Row(adam, "Adam Ali", "SchoolAdmin", 0, "08:10:00", "15:00:00"),
                },
            };
            ids.Add(int.Parse(await (await comms.PostEntity(attendance, "Attendances", jwt)).Content.ReadAsStringAsync()));
        }
        return ids.ToArray();
    }
}
