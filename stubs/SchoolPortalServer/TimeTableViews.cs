// Stand-in for the school portal web API (not the real server): the timetable views, worked out
// from the timetables a school posted (the real server builds them from TimeTables/CreateAutomatedTimeTables;
// the stand-in has no such algorithm). A timetable is posted as the models name it: a "TimeTables" record
// {GradeId, NumPeriodsPerDay}, its "TimeTableDays" records {TimeTableId}, and their "TimeTablePeriods" records
// {TimeTableDayId, PeriodDayNumber, Number, StartTime, Duration, PeriodType, TeacherId (a Teachers record), SubjectId}.
//   GET  TimeTables/GetTimeTableChoices/Existing/{branchId}/{role} -> [GradeDTO] of the branch's grades that have a timetable.
//   GET  TimeTables/GetExistingTimeTable/{gradeId}/{view} -> TimeTableDetailDto {TimeTableId, NumPeriodsPerDay,
//        TimeTablePeriodDtos}: the grade's timetable's periods ordered by PeriodDayNumber then Number, each with
//        TimeTablePeriodId = its id, GradeId, TeacherName (the Teachers record's FirstName LastName), SubjectName and
//        ShortSubjectName (the Subjects record's Name and ShortName); {} when the grade has none.
//   GET  TimeTables/GetExistingTeacherTimeTableViewForAdmin/{view}/{teacherId}, TimeTables/GetExistingTimeTableViewForTeacher/{view}
//        (the caller's linked Teacher record) -> TimeTableDetailDto of the teacher's schedule: every (day, number) slot of the
//        timetables in which the teacher has a period, the teacher's period there, else the slot as a Free period with no
//        teacher or subject; NumPeriodsPerDay = the largest of those timetables'; {} when the teacher has none.
//   GET  TimeTables/GetTeacherAndSubjectOptionsPeriod/{periodId}/{view} -> TimeTablePeriodEditDto {TeacherDtos}: each Teachers
//        record of the period's grade's branch with the grade's subjects (as the school views give them; only those kept
//        for the teacher and grade in its "GradeInfo" when it keeps some), then the "Free Period" choice the app looks for
//        by that name (TeacherId 0, no subjects); 404 when no such period.
//   POST TimeTables/UpdatePeriods (TimeTableUpdateDto {UpdatedPeriods}) -> each TimeTablePeriods record named by
//        TimeTablePeriodId gets the period's Duration, StartTime, PeriodType, TeacherId and SubjectId; answers {}
//        (404 when a named period is not stored).
//   GET  TimeTables/GetExistingTimeTableGroups/{branchId} -> [{Item1 = id, Item2 = TimeTableName}] of the automation requests the
//        app stored from "Create New TimeTable" (side collection TimeTables/CreateAutomatedTimeTables) with that BranchId: a group each.
//   DELETE TimeTables/DeleteTimeTableGroup/{id} -> removes that group and the TimeTables records whose TimeTableGroupId is id;
//        404 when no such group.
//   POST TimeTables/GetGradeRequirementsForTimeTableAutomation/{branchId} [grade levels] -> [TimeTableAutoGradeReqs {BranchId,
//        GradeLevel, SubjectRequirements}], one a grade of the branch whose Level is one of those: SubjectRequirements = the grade's
//        subjects (as the school views give them) as {SubjectId, SubjectName}, weekly periods left for the administrator to set.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The timetable views; null for any other route.</summary>
    private Reply? TimeTableViewReply(string method, Route route, JsonNode? body, Account? caller)
    {
        if (!route.Is("TimeTables")) return null;
        if (method == "GET" && route.Is("TimeTables", "GetTimeTableChoices") && route.Segments.Count > 2 && route.Segments[2] == "Existing" && route.Ids.Count > 0)
        {
            var graded = state.Collection("TimeTables").Values.Select(t => Json.Int(Json.Property(t, "GradeId"))).ToHashSet();
            return Ok(new JsonArray(GradesOf(route.Ids[0]).Where(g => graded.Contains(g.Id)).Select(g => (JsonNode?)GradeDto(g.Id, g.Record)).ToArray()));
        }
        if (method == "GET" && route.Is("TimeTables", "GetExistingTimeTable") && route.Ids.Count > 0)
        {
            var table = state.Collection("TimeTables").FirstOrDefault(t => Json.Int(Json.Property(t.Value, "GradeId")) == route.Ids[0]);
            if (table.Value is null) return Ok(new JsonObject());
            return Ok(new JsonObject
            {
                ["TimeTableId"] = table.Key, ["NumPeriodsPerDay"] = Json.Int(Json.Property(table.Value, "NumPeriodsPerDay")),
                ["TimeTablePeriodDtos"] = new JsonArray(PeriodsOf(table.Key).Select(p => (JsonNode?)PeriodDto(p.Id, p.Record, route.Ids[0])).ToArray()),
            });
        }
        if (method == "GET" && (route.Is("TimeTables", "GetExistingTeacherTimeTableViewForAdmin") && route.Ids.Count > 0
            || route.Is("TimeTables", "GetExistingTimeTableViewForTeacher") && caller is not null))
        {
            int? teacherId = route.Ids.Count > 0 ? route.Ids[^1]
                : LinkedRoleRecords(caller!).Where(r => r.Collection == "Teachers").Select(r => (int?)r.Id).FirstOrDefault();
            var tables = state.Collection("TimeTables").Where(t => PeriodsOf(t.Key).Any(p => Json.Int(Json.Property(p.Record, "TeacherId")) == teacherId)).ToList();
            if (teacherId is null || tables.Count == 0) return Ok(new JsonObject());
            var periods = tables.SelectMany(t => PeriodsOf(t.Key).Select(p => (p.Id, p.Record, GradeId: Json.Int(Json.Property(t.Value, "GradeId"))))).ToList();
            var slots = periods.GroupBy(p => (Day: Json.Int(Json.Property(p.Record, "PeriodDayNumber")) ?? 0, Number: Json.Int(Json.Property(p.Record, "Number")) ?? 0))
                .OrderBy(s => s.Key.Day).ThenBy(s => s.Key.Number).Select(slot =>
                {
                    var own = slot.FirstOrDefault(p => Json.Int(Json.Property(p.Record, "TeacherId")) == teacherId);
                    if (own.Record is not null) return (JsonNode?)PeriodDto(own.Id, own.Record, own.GradeId);
                    var free = PeriodDto(slot.First().Id, slot.First().Record, null);
                    free["PeriodType"] = 2; // Free
                    foreach (var name in new[] { "TeacherId", "TeacherName", "SubjectId", "SubjectName", "ShortSubjectName" }) free[name] = null;
                    return free;
                });
            return Ok(new JsonObject
            {
                ["IsReadOnlySchedule"] = true, ["TimeTableId"] = tables[0].Key,
                ["NumPeriodsPerDay"] = tables.Max(t => Json.Int(Json.Property(t.Value, "NumPeriodsPerDay"))),
                ["TimeTablePeriodDtos"] = new JsonArray(slots.ToArray()),
            });
        }
        if (method == "GET" && route.Is("TimeTables", "GetTeacherAndSubjectOptionsPeriod") && route.Ids.Count > 0)
        {
            if (!state.Collection("TimeTablePeriods").TryGetValue(route.Ids[0], out var period)) return Plain(404, "No such period on the stand-in.");
            var day = state.Collection("TimeTableDays").GetValueOrDefault(Json.Int(Json.Property(period, "TimeTableDayId")) ?? 0);
            var table = day is null ? null : state.Collection("TimeTables").GetValueOrDefault(Json.Int(Json.Property(day, "TimeTableId")) ?? 0);
            int gradeId = table is null ? 0 : Json.Int(Json.Property(table, "GradeId")) ?? 0;
            var grade = state.Collection("Grades").GetValueOrDefault(gradeId);
            int? branchId = grade is null ? null : Json.Int(Json.Property(grade, "BranchId"));
            var teachers = state.Collection("Teachers").Where(t => branchId is int b && BranchIds(t.Value).Contains(b)).Select(t =>
            {
                var kept = GradeInfoIds(t.Value, gradeId, "SubjectIds");
                var subjects = SubjectDtos(grade).OfType<JsonObject>().Select(s => Json.Int(Json.Property(s, "ModelId"))).Where(id => kept.Count == 0 || id is int subjectId && kept.Contains(subjectId))
                    .Select(id => (JsonNode?)new JsonObject
                    {
                        ["SubjectId"] = id, ["SubjectName"] = NameOf("Subjects", id ?? 0),
                        ["ShortSubjectName"] = Json.String(state.Collection("Subjects")[id ?? 0], "ShortName"),
                    });
                return (JsonNode?)new JsonObject { ["TeacherId"] = t.Key, ["TeacherName"] = TeacherName(t.Key), ["Subjects"] = new JsonArray(subjects.ToArray()) };
            }).Append(new JsonObject { ["TeacherId"] = 0, ["TeacherName"] = "Free Period", ["Subjects"] = new JsonArray() });
            return Ok(new JsonObject { ["TeacherDtos"] = new JsonArray(teachers.ToArray()) });
        }
        if (method == "GET" && route.Is("TimeTables", "GetExistingTimeTableGroups") && route.Ids.Count > 0)
        {
            return Ok(new JsonArray(state.Collection("TimeTables/CreateAutomatedTimeTables").Where(g => Json.Int(Json.Property(g.Value, "BranchId")) == route.Ids[0])
                .Select(g => (JsonNode?)new JsonObject { ["Item1"] = g.Key, ["Item2"] = Json.String(g.Value, "TimeTableName") }).ToArray()));
        }
        if (method == "DELETE" && route.Is("TimeTables", "DeleteTimeTableGroup") && route.Ids.Count > 0)
        {
            if (!state.Collection("TimeTables/CreateAutomatedTimeTables").Remove(route.Ids[0])) return Plain(404, "No such timetable group on the stand-in.");
            foreach (var owned in state.Collection("TimeTables").Where(t => Json.Int(Json.Property(t.Value, "TimeTableGroupId")) == route.Ids[0]).Select(t => t.Key).ToList())
                state.Collection("TimeTables").Remove(owned);
            return Plain(200, "");
        }
        if (method == "POST" && route.Is("TimeTables", "GetGradeRequirementsForTimeTableAutomation") && route.Ids.Count > 0 && body is JsonArray levels)
        {
            var chosen = levels.Select(l => (string?)l).ToHashSet();
            return Ok(new JsonArray(GradesOf(route.Ids[0]).Where(g => chosen.Contains(Json.String(g.Record, "Level"))).Select(g => (JsonNode?)new JsonObject
            {
                ["BranchId"] = route.Ids[0], ["GradeLevel"] = Json.String(g.Record, "Level"),
                ["SubjectRequirements"] = new JsonArray(SubjectDtos(g.Record).OfType<JsonObject>().Select(s => (JsonNode?)new JsonObject
                {
                    ["SubjectId"] = Json.Int(Json.Property(s, "ModelId")), ["SubjectName"] = Json.String(s, "Name"),
                }).ToArray()),
            }).ToArray()));
        }
        if (method == "POST" && route.Is("TimeTables", "UpdatePeriods") && body is JsonObject update)
        {
            var updated = (Json.Property(update, "UpdatedPeriods") as JsonArray ?? []).OfType<JsonObject>().ToList();
            var stored = state.Collection("TimeTablePeriods");
            if (updated.Any(p => !stored.ContainsKey(Json.Int(Json.Property(p, "TimeTablePeriodId")) ?? 0))) return Plain(404, "No such period on the stand-in.");
            foreach (var p in updated)
            {
                var record = stored[Json.Int(Json.Property(p, "TimeTablePeriodId"))!.Value];
                foreach (var name in new[] { "Duration", "StartTime", "PeriodType", "TeacherId", "SubjectId" })
                    record[name] = Json.Property(p, name)?.DeepClone();
            }
            return Ok(new JsonObject());
        }
        return null;
    }

    /// <summary>The periods of a timetable's days, ordered by day then number.</summary>
    private List<(int Id, JsonObject Record)> PeriodsOf(int timeTableId)
    {
        var days = state.Collection("TimeTableDays").Where(d => Json.Int(Json.Property(d.Value, "TimeTableId")) == timeTableId).Select(d => d.Key).ToHashSet();
        return state.Collection("TimeTablePeriods").Where(p => Json.Int(Json.Property(p.Value, "TimeTableDayId")) is int d && days.Contains(d))
            .Select(p => (p.Key, p.Value))
            .OrderBy(p => Json.Int(Json.Property(p.Value, "PeriodDayNumber"))).ThenBy(p => Json.Int(Json.Property(p.Value, "Number"))).ToList();
    }

    private JsonObject PeriodDto(int id, JsonObject period, int? gradeId)
    {
        int? teacherId = Json.Int(Json.Property(period, "TeacherId")), subjectId = Json.Int(Json.Property(period, "SubjectId"));
        var subject = subjectId is int s ? state.Collection("Subjects").GetValueOrDefault(s) : null;
        return new JsonObject
        {
            ["TimeTablePeriodId"] = id, ["GradeId"] = gradeId, ["TeacherId"] = teacherId, ["TeacherName"] = teacherId is int t ? TeacherName(t) : null,
            ["SubjectId"] = subjectId, ["SubjectName"] = subject is null ? null : Json.String(subject, "Name"),
            ["ShortSubjectName"] = subject is null ? null : Json.String(subject, "ShortName"),
            ["Duration"] = Json.Int(Json.Property(period, "Duration")) ?? 0, ["StartTime"] = Json.Property(period, "StartTime")?.DeepClone(),
            ["PeriodType"] = Json.Property(period, "PeriodType")?.DeepClone(), ["PeriodDayNumber"] = Json.Int(Json.Property(period, "PeriodDayNumber")),
            ["Number"] = Json.Int(Json.Property(period, "Number")),
        };
    }

    private string? TeacherName(int teacherId) => state.Collection("Teachers").GetValueOrDefault(teacherId) is { } teacher ? FullName(teacher) : null;
}
