// Stand-in for the school portal web API (not the real server): what the class test, subject
// result and attendance detail routes answer, worked out from the records the app stored.
//   GET  ClassTests/GetClassTestDetail/{id}, Attendances/GetAttendanceDetail/{id},
//        SubjectResults/GetSubjectResultDetail/{id} -> the stored record (as any single record, with
//        what it refers to) with IsNewModel = false: the app posts its new form (IsNewModel true) as
//        it is, and once stored the record is no longer a new one.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The result and attendance detail views; null for any other route.</summary>
    private Reply? ResultViewReply(string method, Route route)
    {
        if (method == "GET" && route.Ids.Count > 0 && (route.Is("ClassTests", "GetClassTestDetail")
            || route.Is("Attendances", "GetAttendanceDetail") || route.Is("SubjectResults", "GetSubjectResultDetail"))
            && state.Collection(route.Collection).TryGetValue(route.Ids[0], out var record))
        {
            var answer = WithReferences(Answer(record), 3);
            answer["IsNewModel"] = false;
            return Ok(answer);
        }
        return null;
    }
}
