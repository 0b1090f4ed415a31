using ClientLibrariesNET;
using ModelsSharedProject;
using ModelsSharedProject.DataModels;
using Newtonsoft.Json.Linq;

namespace TalvoTec.Tests;

/// <summary>
/// A grade's timetable, as the real server builds it from an administrator's automation request
/// (the stand-in has no such algorithm): posted through the stand-in's own API as the models name
/// it (TimeTables, TimeTableDays, TimeTablePeriods). Grade 1 A learns Mathematics (Tara Khan) and
/// English (a second teacher, Omar Butt) in three periods a day, the second a break; Saturday and
/// Sunday are free. A third teacher of the branch, Zoe Ray, teaches Art, which the grade does not learn.
/// </summary>
public static partial class SchoolData
{
    public record PostedTimeTable(int GradeId, int TimeTableId, int[] PeriodIds, int TaraId, int OmarId, string OmarCode, int ZoeId);

    public static async Task<PostedTimeTable> PostTimeTable(string address, Posted school)
    {
        var (comms, jwt) = await BackOffice(address);
        async Task<int> Add(string collection, object record) =>
            int.Parse(await (await comms.PostEntity(record, collection, jwt)).Content.ReadAsStringAsync());
        async Task<JArray> All(string collection) => JArray.Parse((await comms.GetEntityAsJSON(collection, jwt)).Object);

        int math = Id((JObject)(await All("Subjects")).Last(s => (string)s["Name"] == "Mathematics"));
        int english = await Add("Subjects", new { Name = "English", ShortName = "Eng" });
        var grade = (JObject)(await All("Grades")).First(g => (int)g["BranchId"] == school.BranchId);
        int gradeId = Id(grade);
        grade["SubjectIds"] = new JArray(math, english);
        await comms.PutEntity(grade, "Grades/" + gradeId, jwt);

        int tara = Id((JObject)(await All("Teachers")).First(t => (string)t["AuthCode"] == school.TeacherCode));
        string omarCode = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode();
        int omar = await Add("Teachers", new { FirstName = "Omar", LastName = "Butt", ContactNumber = "03007654321", AuthCode = omarCode, Branches = new[] { new { Id = school.BranchId } } });
        int art = await Add("Subjects", new { Name = "Art", ShortName = "Art" });
        int zoe = await Add("Teachers", new { FirstName = "Zoe", LastName = "Ray", ContactNumber = "03001112222",
            AuthCode = ModelsSharedProject.DataModels.Custom.Abstract.StaffMember.NewStaffAuthCode(), Branches = new[] { new { Id = school.BranchId } } });
        await comms.PostEntity(new { GradeId = gradeId, Subjects = new[] { new { ModelId = art } } }, $"Teachers/UpdateTeacherGradeInfo/{zoe}", jwt);

        int timeTable = await Add("TimeTables", new { GradeId = gradeId, NumPeriodsPerDay = 3 });
        var periods = new List<int>();
        for (int day = 1; day <= 7; day++)
        {
            int dayId = await Add("TimeTableDays", new { TimeTableId = timeTable });
            bool weekday = day <= 5;
            periods.Add(await Add("TimeTablePeriods", Period(dayId, day, 1, "08:00:00", 40, weekday ? 0 : 2, weekday ? tara : null, weekday ? math : null)));
            periods.Add(await Add("TimeTablePeriods", Period(dayId, day, 2, "08:40:00", 20, weekday ? 1 : 2, null, null)));
            periods.Add(await Add("TimeTablePeriods", Period(dayId, day, 3, "09:00:00", 40, weekday ? 0 : 2, weekday ? omar : null, weekday ? english : null)));
        }
        return new PostedTimeTable(gradeId, timeTable, periods.ToArray(), tara, omar, omarCode, zoe);
    }

    /// <summary>
    /// A timetable group: an administrator's "Create New TimeTable" request as the app stores it
    /// (TimeTables/CreateAutomatedTimeTables {BranchId, TimeTableName}), and a timetable of the branch's grade
    /// that the real server built for it (TimeTableGroupId). Returns the group's and the timetable's ids.
    /// </summary>
    public static async Task<(int GroupId, int TimeTableId)> PostTimeTableGroup(string address, Posted school, string name)
    {
        var (comms, jwt) = await BackOffice(address);
        async Task<int> Add(string route, object record) =>
            int.Parse(await (await comms.PostEntity(record, route, jwt)).Content.ReadAsStringAsync());

        int group = await Add("TimeTables/CreateAutomatedTimeTables", new { BranchId = school.BranchId, TimeTableName = name });
        var grade = JArray.Parse((await comms.GetEntityAsJSON("Grades", jwt)).Object).First(g => (int)g["BranchId"] == school.BranchId);
        return (group, await Add("TimeTables", new { GradeId = Id((JObject)grade), TimeTableGroupId = group, NumPeriodsPerDay = 3 }));
    }

    private static object Period(int dayId, int day, int number, string start, int minutes, int periodType, int? teacherId, int? subjectId) => new
    {
        TimeTableDayId = dayId, PeriodDayNumber = day, Number = number, StartTime = start, Duration = minutes,
        PeriodType = periodType, TeacherId = teacherId, SubjectId = subjectId,
    };
}
