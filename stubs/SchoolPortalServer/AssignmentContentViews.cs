// Stand-in for the school portal web API (not the real server): the learning slides a teacher adds
// to an assignment (the assignment form's puzzle icon) and a parent opens from it, read from the
// stored Grades and the publisher's LearningGrades trees (see LearningViews.cs).
//   GET  Grades/GetGradeLevelFromId/{id} -> as plain text, the Title of the posted LearningGrade for the
//        Grades record's Level (the one whose Title has that level after its '-': "Grade-1" for Level
//        "1"; the content page matches learning grades by that title), else the Level itself; 404 when
//        there is no such grade.
//   POST Learning/{apiKey}/GetLearningSlidesByIds [ids] -> [LearningSlide]: the slides of the posted
//        LearningGrades trees whose Id is one of ids, in that order, each with TranscriptData = its Transcript.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The assignment content views; null for any other route.</summary>
    private Reply? AssignmentContentReply(string method, Route route, JsonNode? body)
    {
        if (method == "GET" && route.Is("Grades", "GetGradeLevelFromId") && route.Ids.Count > 0)
        {
            if (!state.Collection("Grades").TryGetValue(route.Ids[0], out var grade)) return Plain(404, "No such grade on the stand-in.");
            string level = Json.String(grade, "Level") ?? "";
            return Plain(200, state.Collection("LearningGrades").Values.Select(g => Json.String(g, "Title"))
                .FirstOrDefault(t => t?.Split('-', 2).ElementAtOrDefault(1) == level) ?? level);
        }
        if (method != "POST" || !route.Is("Learning", "GetLearningSlidesByIds")) return null;
        static IEnumerable<JsonObject> Nodes(JsonObject node) =>
            new[] { "LearningSubjects", "LearningChapters", "LearningSeries", "LearningTutorials", "LearningSlides" }
                .SelectMany(field => (Json.Property(node, field) as JsonArray)?.OfType<JsonObject>() ?? [])
                .SelectMany(child => Nodes(child).Prepend(child));
        var slides = state.Collection("LearningGrades").Values.SelectMany(Nodes).Where(n => Json.Property(n, "Url") is not null)
            .GroupBy(Json.RecordId).ToDictionary(g => g.Key, g => g.First());
        var ids = (body as JsonArray ?? []).Select(id => id?.GetValue<int>() ?? 0);
        return Ok(new JsonArray(ids.Where(slides.ContainsKey).Select(id =>
        {
            var slide = (JsonObject)slides[id].DeepClone();
            slide["TranscriptData"] = Json.String(slide, "Transcript");
            return (JsonNode?)slide;
        }).ToArray()));
    }
}
