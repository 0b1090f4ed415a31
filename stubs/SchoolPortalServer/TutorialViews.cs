// Stand-in for the school portal web API (not the real server): the tutorial videos of the app's
// modules (a tile's "(tutorial)" link). A publisher posts each video to Tutorials as
// {LogicalId, Title, VideoUrl, VideoThumbnailUrl}: the module (tile) it explains and the video.
//   GET  Users/GetTutorialsStatus -> [int]: the distinct LogicalIds of the posted videos (the
//        modules that have tutorials; the home pages show those tiles' tutorial links).
//   GET  Users/GetMultipleTutorialLinks/{logicalId} -> [VideoListItemDto]: the posted videos of that module.

using System.Text.Json.Nodes;

namespace SchoolPortalServer;

public partial class PortalApi
{
    /// <summary>The tutorial views; null for any other route.</summary>
    private Reply? TutorialReply(string method, Route route)
    {
        if (method != "GET") return null;
        var videos = state.Collection("Tutorials").Values;
        if (route.Is("Users", "GetTutorialsStatus"))
            return Ok(new JsonArray(videos.Select(v => Json.Int(Json.Property(v, "LogicalId"))).OfType<int>().Distinct().Select(id => (JsonNode?)id).ToArray()));
        if (route.Is("Users", "GetMultipleTutorialLinks") && route.Ids.Count > 0)
            return Ok(new JsonArray(videos.Where(v => Json.Int(Json.Property(v, "LogicalId")) == route.Ids[0]).Select(v => (JsonNode?)Answer(v)).ToArray()));
        return null;
    }
}
