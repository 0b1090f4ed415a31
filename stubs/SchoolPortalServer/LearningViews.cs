// Stand-in for the school portal web API (not the real server): the learning controller's views
// of a publisher's learning content. The content is posted as LearningGrade trees to the
// collection "LearningGrades" (each grade: Title, SchoolName, LearningSubjects -> LearningChapters
// -> LearningSeries -> LearningTutorials -> LearningSlides, each node with its Id, Title, IsEnabled;
// a slide with Url and Transcript). Nothing here is canned: every answer is read from those records.
//
// The learning routes are Learning/{apiKey}[/Teachers]/{action}/{args...} (LearningController):
// segment 2 is the app's key, not the action, so it (and a following "Teachers") is skipped.
//   GET  .../GetSchools/...                                  -> [SchoolName] of the posted grades
//   GET  .../GetClassLevels/{school}/...                     -> [grade Title] of that school
//   GET  .../GetSubjects/{school}/{level}                    -> [subject Title] of that grade
//   GET  .../GetTopics/{school}/{level}/{subject}            -> [chapter Title] of that subject
//   GET  .../GetTutorialOptions/{school}/{level}/{subject}/{topic}
//                                                            -> {Item1: false, Item2: the chapter's Id,
//                                                                Item3: [{ImageSource: tutorial Title}]}
//   GET  .../GetTutorials/{school}/{level}/{subject}/{topic}/{id}/{tutorial}
//                                                            -> [{ImageSource: slide Url, Transcription: Transcript}]
//   GET  .../GetLearningStructure/{school}/{grade}           -> the school's posted grades (all for grade -1)
//   The content offered (class levels down to slides, above) leaves out each node whose IsEnabled is false;
//   GetLearningStructure (the content settings' tree) answers every node.
//   POST .../UpdateContentStatus {Grade|Subject|Chapter|Series|Tutorial|Slide: {id: enabled}} (the content
//        settings saved) -> sets IsEnabled of each posted node of that level and id; then kept as below.
//        A level is read under either name of LearningContentNodeTypes (Chapter or LEARNING_CHAPTER, ...),
//        as the app's Newtonsoft may write a key under the enum's other name.
//   Any other learning action (GetAltSubjectNames, PurchaseLearningCredit, ...) is answered by the generic
//   rules with the key segments dropped (e.g. UpdateContentStatus is kept in the side collection
//   "Learning/UpdateContentStatus").

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>Drops the key segment (and "Teachers") of a learning route; the route unchanged otherwise.</summary>
    private static Route LearningRoute(Route route)
    {
        if (!route.Is("Learning") || route.Segments.Count < 3) return route;
        var segments = new List<string> { route.Segments[0] };
        segments.AddRange(route.Segments.Skip(route.Segments[2].Equals("Teachers", StringComparison.OrdinalIgnoreCase) ? 3 : 2));
        return new Route(segments);
    }

    /// <summary>The learning content views; null for any other route.</summary>
    private Reply? LearningReply(string method, Route route, JsonNode? body)
    {
        if (method == "POST" && route.Is("Learning", "UpdateContentStatus") && body is JsonObject changes)
        {
            var nodes = state.Collection("LearningGrades").Values.ToList();
            foreach (var (level, field) in new[] { ("Grade", ""), ("Subject", "LearningSubjects"), ("Chapter", "LearningChapters"),
                ("Series", "LearningSeries"), ("Tutorial", "LearningTutorials"), ("Slide", "LearningSlides") })
            {
                if (field != "") nodes = nodes.SelectMany(n => (Json.Property(n, field) as JsonArray ?? []).OfType<JsonObject>()).ToList();
                foreach (var node in nodes)
                    foreach (var name in new[] { level, "LEARNING_" + level.ToUpperInvariant() })
                        if (Json.Property(changes, name) is JsonObject saved && Json.Property(saved, Json.RecordId(node).ToString()) is { } enabled)
                            node["IsEnabled"] = enabled.DeepClone();
            }
            return null;
        }
        if (method != "GET" || !route.Is("Learning")) return null;
        var args = route.Segments.Skip(2).ToList();
        string Arg(int i) => i < args.Count ? args[i] : "";
        static bool Named(JsonNode? node, string field, string value) =>
            node is JsonObject o && string.Equals(Json.String(o, field), value, StringComparison.OrdinalIgnoreCase);
        static bool Enabled(JsonObject node) => (bool?)Json.Property(node, "IsEnabled") != false;
        static IEnumerable<JsonObject> Children(JsonObject? node, string field) =>
            ((node is null ? null : Json.Property(node, field) as JsonArray)?.OfType<JsonObject>() ?? []).Where(Enabled);
        static JsonArray Titles(IEnumerable<JsonObject> nodes) =>
            new(nodes.Select(n => Json.String(n, "Title")).Distinct().Select(t => (JsonNode?)t).ToArray());

        var grades = state.Collection("LearningGrades").Values.Where(g => Named(g, "SchoolName", Arg(0)));
        var grade = grades.FirstOrDefault(g => Named(g, "Title", Arg(1)));
        var subject = Children(grade, "LearningSubjects").FirstOrDefault(s => Named(s, "Title", Arg(2)));
        var chapter = Children(subject, "LearningChapters").FirstOrDefault(c => Named(c, "Title", Arg(3)));
        var tutorials = Children(chapter, "LearningSeries").SelectMany(s => Children(s, "LearningTutorials"));

        switch (route.Action?.ToLowerInvariant())
        {
            case "getschools":
                return Ok(new JsonArray(state.Collection("LearningGrades").Values.Select(g => Json.String(g, "SchoolName"))
                    .Where(s => !string.IsNullOrEmpty(s)).Distinct().Select(s => (JsonNode?)s).ToArray()));
            case "getclasslevels": return Ok(Titles(grades.Where(Enabled)));
            case "getsubjects": return Ok(Titles(Children(grade, "LearningSubjects")));
            case "gettopics": return Ok(Titles(Children(subject, "LearningChapters")));
            case "gettutorialoptions":
                return Ok(new JsonObject
                {
                    ["Item1"] = false,
                    ["Item2"] = chapter is null ? null : Json.RecordId(chapter).ToString(),
                    ["Item3"] = new JsonArray(tutorials.Select(t => (JsonNode?)new JsonObject { ["ImageSource"] = Json.String(t, "Title") }).ToArray()),
                });
            case "gettutorials":
                var slides = Children(tutorials.FirstOrDefault(t => Named(t, "Title", Arg(5))), "LearningSlides");
                return Ok(new JsonArray(slides.Select(s => (JsonNode?)new JsonObject
                {
                    ["ImageSource"] = Json.String(s, "Url"), ["Transcription"] = Json.String(s, "Transcript"),
                }).ToArray()));
            case "getlearningstructure":
                return Ok(new JsonArray(grades.Where(g => Arg(1) == "-1" || Named(g, "Title", Arg(1))).Select(g => (JsonNode?)Answer(g)).ToArray()));
        }
        return null;
    }
}
