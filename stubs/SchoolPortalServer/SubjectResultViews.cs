// Stand-in for the school portal web API (not the real server): the subject result views the real
// server works out from the school's result categories and the class tests and subject results the
// app stored. No marks are computed here: the app computes term and final results from the tests.
//   GET  SubjectResults/GetResultCategories/{gradeId} -> [ResultCategoryDto {ModelId, Name}]: the records a
//        school posted to "ResultCategories" (e.g. {"Name": "Term Result"}) whose BranchId is the grade's
//        branch, or that name no branch.
//   GET  ClassResults/GetSubjectOptionByResultCategory/{gradeId}/... -> [SubjectDTO] of the grade (as GetSubjectOption).
//   GET  SubjectResults/GetNewSubjectResultForm/{gradeId}/{subjectId}/{term}/{role} -> a new SubjectResultDetailDTO
//        {IsNewModel, SchoolTerm, SubjectName, ResultCategories (the grade's), ClassTestDTOs}: ClassTestDTOs = the stored ClassTests of that
//        grade (GradeSelectionDTO.CurrentGradeId), subject and term that are not manual assessments, each
//        student row (StudentClassTestInfoDTOs) carrying its test's ClassTestId, SubjectId, TotalMarks, DateTime and
//        category (ClassTestCategory, the enum name of its EnumKey), as the real server's marks rows do.
//        ManualAssessmentClassTestDTO = the stored manual assessment (ClassTestCategory ...ManualAssessment) of that grade,
//        subject and term, if any.
//   A grade's subject results: its stored SubjectResults, and each stored manual assessment of the grade as a
//        SubjectResultDetailDTO {ModelId = the test's id, IsManualAssessmentSubject, ManualAssessmentClassTestDTO = the
//        test, SubjectName, DateTime, SchoolTerm, CurrentResultCategoryId, TargetMonth, IsHidden}: the app saves a
//        result graded directly as that class test. GET SubjectResults/GetSubjectResultDetail/{id} of such a test -> it.
//   A stored subject result's grade: the grade of its first ClassTestDTOs entry (or of its
//        ManualAssessmentClassTestDTO): the app's SubjectResultDetailDTO names no grade of its own.
//   GET  SubjectResults/GetExistingSubjectResultsByResultCategory/{term}/{gradeId}/{role}/{categoryId}/{month}
//        -> [SubjectResultItemDTO {ModelId, Name = SubjectName, DateTime, IsHidden, IsManualAssessmentSubjectResult}]
//        of the grade's subject results of that term and CurrentResultCategoryId (and TargetMonth's month, when month > 0).
//   GET  ClassResults/GetClassResultByResultCategory/{term}/{gradeId}/{role}/{categoryId}/{month} -> the same
//        subject results in full (SubjectResultDetailDTO, each test with its marks).
//   GET  ClassResults/GetFinalResultByResultCategory/{gradeId}/{role} -> every subject result of the grade.
//   Student performance (StudentAnalyticsForStaffDTO), from the marks and attendances the app stored:
//   GET  Analytics/GetStudentsPerformancesForGrade/{gradeId}/{term}, and
//        Analytics/GetStudentsAllGradePerformancesForBranchFaster/{branchId}/{term} (every grade of the branch)
//        -> {StudentClassTestInfoDTOs: the student rows of the grade's ClassTests of that term, each with its
//        test's fields (above), SubjectName, GradeId and GradeName; StudentAttendanceInfoDTOs:
//        the student rows of the grade's stored Attendances (GradeDTO.ModelId), each with the attendance's
//        DateTime, GradeId and GradeName}.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The subject result views; null for any other route.</summary>
    private Reply? SubjectResultViewReply(string method, Route route)
    {
        if (method != "GET") return null;
        if (route.Is("SubjectResults", "GetResultCategories") && route.Ids.Count > 0)
        {
            return Ok(ResultCategoriesOf(route.Ids[0]));
        }
        if (route.Is("ClassResults", "GetSubjectOptionByResultCategory") && route.Ids.Count > 0)
        {
            return Ok(SubjectDtos(state.Collection("Grades").GetValueOrDefault(route.Ids[0])));
        }
        if (route.Is("SubjectResults", "GetNewSubjectResultForm") && route.Segments.Count > 4)
        {
            int gradeId = route.Ids[0], subjectId = route.Ids[1];
            int? term = TermIndex(JsonValue.Create(route.Segments[4]));
            var tests = state.Collection("ClassTests").Values
                .Where(t => GradeOfTest(t) == gradeId && Json.Int(Json.Property(t, "SubjectId")) == subjectId && TermIndex(Json.Property(t, "SchoolTerm")) == term).ToList();
            return Ok(new JsonObject
            {
                ["IsNewModel"] = true, ["SchoolTerm"] = term ?? 0,
                ["SubjectName"] = NameOf("Subjects", subjectId), ["ResultCategories"] = ResultCategoriesOf(gradeId),
                ["ClassTestDTOs"] = new JsonArray(tests.Where(t => !IsManualAssessment(t)).Select(t => (JsonNode?)WithTestOnMarks(Answer(t))).ToArray()),
                ["ManualAssessmentClassTestDTO"] = tests.Where(IsManualAssessment).Select(t => WithTestOnMarks(Answer(t))).FirstOrDefault(),
            });
        }
        bool list = route.Is("SubjectResults", "GetExistingSubjectResultsByResultCategory");
        if ((list || route.Is("ClassResults", "GetClassResultByResultCategory")) && route.Segments.Count > 5 && route.Ids.Count > 1)
        {
            int? term = TermIndex(JsonValue.Create(route.Segments[2]));
            int month = route.Ids.Count > 2 ? route.Ids[2] : -1;
            var results = SubjectResultsOf(route.Ids[0])
                .Where(r => TermIndex(Json.Property(r, "SchoolTerm")) == term && Json.Int(Json.Property(r, "CurrentResultCategoryId")) == route.Ids[1]
                    && (month < 1 || Json.Property(r, "TargetMonth") is JsonValue v && v.TryGetValue(out DateTime target) && target.Month == month));
            return Ok(new JsonArray(results.Select(r => (JsonNode?)(list ? new JsonObject
            {
                ["ModelId"] = Json.RecordId(r), ["Name"] = Json.String(r, "SubjectName"), ["DateTime"] = Json.Property(r, "DateTime")?.DeepClone(),
                ["IsHidden"] = Json.Property(r, "IsHidden")?.DeepClone() ?? false, ["IsManualAssessmentSubjectResult"] = Json.Property(r, "IsManualAssessmentSubject")?.DeepClone() ?? false,
            } : Answer(r))).ToArray()));
        }
        if (route.Is("SubjectResults", "GetSubjectResultDetail") && route.Ids.Count > 0
            && state.Collection("ClassTests").TryGetValue(route.Ids[0], out var manualTest) && IsManualAssessment(manualTest))
        {
            return Ok(ManualSubjectResult(route.Ids[0], manualTest));
        }
        if (route.Is("ClassResults", "GetFinalResultByResultCategory") && route.Ids.Count > 0)
        {
            return Ok(new JsonArray(SubjectResultsOf(route.Ids[0]).Select(r => (JsonNode?)Answer(r)).ToArray()));
        }
        bool forGrade = route.Is("Analytics", "GetStudentsPerformancesForGrade");
        if ((forGrade || route.Is("Analytics", "GetStudentsAllGradePerformancesForBranchFaster")) && route.Segments.Count > 3 && route.Ids.Count > 0)
        {
            int? term = TermIndex(JsonValue.Create(route.Segments[3]));
            var grades = forGrade ? state.Collection("Grades").Where(p => p.Key == route.Ids[0]).Select(p => (Id: p.Key, Record: p.Value)).ToList() : GradesOf(route.Ids[0]).ToList();
            var marks = new JsonArray();
            var attendances = new JsonArray();
            foreach (var (gradeId, grade) in grades)
            {
                var gradeName = Json.String(GradeDto(gradeId, grade), "Name");
                foreach (var test in state.Collection("ClassTests").Values.Where(t => GradeOfTest(t) == gradeId && TermIndex(Json.Property(t, "SchoolTerm")) == term))
                {
                    string? subject = NameOf("Subjects", Json.Int(Json.Property(test, "SubjectId")) ?? 0);
                    foreach (var row in (Json.Property(WithTestOnMarks(Answer(test)), "StudentClassTestInfoDTOs") as JsonArray ?? []).OfType<JsonObject>())
                    {
                        row["SubjectName"] = subject; row["GradeId"] = gradeId; row["GradeName"] = gradeName;
                        marks.Add(row.DeepClone());
                    }
                }
                foreach (var attendance in state.Collection("Attendances").Values.Where(a => Json.Property(a, "GradeDTO") is JsonObject g && Json.Int(Json.Property(g, "ModelId")) == gradeId))
                {
                    foreach (var row in (Json.Property(attendance, "StudentAttendanceInfoDTOs") as JsonArray ?? []).OfType<JsonObject>())
                    {
                        var copy = (JsonObject)row.DeepClone();
                        copy["DateTime"] = Json.Property(attendance, "DateTime")?.DeepClone(); copy["GradeId"] = gradeId; copy["GradeName"] = gradeName;
                        attendances.Add(copy);
                    }
                }
            }
            return Ok(new JsonObject { ["StudentClassTestInfoDTOs"] = marks, ["StudentAttendanceInfoDTOs"] = attendances });
        }
        return null;
    }

    private JsonArray ResultCategoriesOf(int gradeId)
    {
        int? branchId = state.Collection("Grades").TryGetValue(gradeId, out var grade) ? Json.Int(Json.Property(grade, "BranchId")) : null;
        return new JsonArray(state.Collection("ResultCategories")
            .Where(p => Json.Int(Json.Property(p.Value, "BranchId")) is not { } b || b == branchId)
            .Select(p => (JsonNode?)new JsonObject { ["ModelId"] = p.Key, ["Name"] = Json.String(p.Value, "Name") }).ToArray());
    }

    /// <summary>Each student row of a test carries the test's id, subject, total marks and category, as the server's marks rows do.</summary>
    private static JsonObject WithTestOnMarks(JsonObject test)
    {
        string? category = Json.Property(test, "ClassTestCategory") is JsonObject c ? Json.String(c, "EnumKey")?.Split('.')[^1] : null;
        foreach (var row in (Json.Property(test, "StudentClassTestInfoDTOs") as JsonArray ?? []).OfType<JsonObject>())
        {
            row["ClassTestId"] = Json.RecordId(test);
            row["SubjectId"] = Json.Property(test, "SubjectId")?.DeepClone();
            row["TotalMarks"] = Json.Property(test, "TotalMarks")?.ToString();
            row["DateTime"] = Json.Property(test, "DateTime")?.DeepClone();
            if (category is not null) row["ClassTestCategory"] = category;
        }
        return test;
    }

    /// <summary>The grade's stored subject results, then its manual assessments as subject results.</summary>
    private IEnumerable<JsonObject> SubjectResultsOf(int gradeId) =>
        state.Collection("SubjectResults").Values.Where(r => ((Json.Property(r, "ClassTestDTOs") as JsonArray)?.OfType<JsonObject>().FirstOrDefault()
            ?? Json.Property(r, "ManualAssessmentClassTestDTO") as JsonObject) is { } test && GradeOfTest(test) == gradeId)
        .Concat(state.Collection("ClassTests").Where(p => IsManualAssessment(p.Value) && GradeOfTest(p.Value) == gradeId).Select(p => ManualSubjectResult(p.Key, p.Value)));

    private static bool IsManualAssessment(JsonObject test) =>
        Json.Property(test, "ClassTestCategory") is JsonObject c && (Json.String(c, "EnumKey") ?? "").EndsWith(".ManualAssessment");

    /// <summary>A manual assessment (a class test the subject result page grades directly) as its subject result.</summary>
    private JsonObject ManualSubjectResult(int id, JsonObject test)
    {
        var detail = WithTestOnMarks(Answer(test));
        detail["IsNewModel"] = false;
        return new JsonObject
        {
            ["ModelId"] = id, ["IsNewModel"] = false, ["IsManualAssessmentSubject"] = true, ["ManualAssessmentClassTestDTO"] = detail,
            ["SubjectName"] = NameOf("Subjects", Json.Int(Json.Property(test, "SubjectId")) ?? 0), ["DateTime"] = Json.Property(test, "DateTime")?.DeepClone(),
            ["SchoolTerm"] = Json.Property(test, "SchoolTerm")?.DeepClone(), ["CurrentResultCategoryId"] = Json.Property(test, "CurrentResultCategoryId")?.DeepClone(),
            ["TargetMonth"] = Json.Property(test, "TargetMonth")?.DeepClone(), ["IsHidden"] = Json.Property(test, "IsHidden")?.DeepClone(),
            ["ResultCategories"] = ResultCategoriesOf(GradeOfTest(test) ?? 0),
        };
    }

    private static int? GradeOfTest(JsonObject test) =>
        Json.Property(test, "GradeSelectionDTO") is JsonObject g ? Json.Int(Json.Property(g, "CurrentGradeId")) : null;

    /// <summary>A SchoolTermNumber as sent: its name ("Term2") or its number (1).</summary>
    private static int? TermIndex(JsonNode? node) =>
        Json.Int(node) ?? (node is JsonValue v && v.TryGetValue(out string? s) && s.StartsWith("Term") && int.TryParse(s[4..], out int n) ? n - 1 : null);
}
