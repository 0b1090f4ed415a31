// Stand-in for the school portal's SignalR hub "GeneralHub" (not the real server).
// The stand-in keeps what the app sends in memory (PortalState.cs); this hub only relays, with
// its group memberships in memory: a message sent to a group goes to that group's connections
// under the listener name the sender gave; a message for a user goes to that user's connections.
// It is no AI.
//
// Who is who: a connection that presents a token this server issued (Authorization: Bearer, or
// the access_token query used by websockets) is that account's user, with the account's
// ApplicationUserId as its user id; a connection with an unknown token is refused (401) in
// Program.cs before it reaches the hub; a connection with no token is anonymous.
//
// Methods the app invokes (ClientLibrariesNET/src/HubComms.cs, TalvoTec.Custom):
//   AddToGroup(codedGroupName), RemoveFromGroup(codedGroupName),
//   SendSecureMessageToAllClientsInTargetGroupForGenericListener(codedGroupName, message,
//       senderName, codedListener)  -> Clients.Group(codedGroupName).SendAsync(codedListener, message)
// The client's listeners take one string, so only the message is relayed (not senderName).
// For HubComms' broadcast listeners (BroadCastMessage, BroadCastMessageFromUser,
// BroadCastAuthenticatedMessage) and its SendMessage(userId, message, endpoint) overload, the
// methods of the same names below relay to everyone, and SendMessageToUser to one user; the app
// itself calls none of them today. "Secure"/"Authenticated" methods need a token connection.

using Microsoft.AspNetCore.SignalR;

namespace SchoolPortalServer;

public class GeneralHub : Hub
{
    public Task AddToGroup(string codedGroupName) => Groups.AddToGroupAsync(Context.ConnectionId, codedGroupName);

    public Task RemoveFromGroup(string codedGroupName) => Groups.RemoveFromGroupAsync(Context.ConnectionId, codedGroupName);

    public Task SendSecureMessageToAllClientsInTargetGroupForGenericListener(string codedGroupName, string message, string senderName, string codedListener)
    {
        RequireUser();
        return Clients.Group(codedGroupName).SendAsync(codedListener, message);
    }

    public Task BroadCastMessage(string message) => Clients.All.SendAsync("BroadCastMessage", message);

    public Task BroadCastMessageFromUser(string user, string message) => Clients.All.SendAsync("BroadCastMessageFromUser", user, message);

    public Task BroadCastAuthenticatedMessage(string message)
    {
        RequireUser();
        return Clients.All.SendAsync("BroadCastAuthenticatedMessage", message);
    }

    /// <summary>Relays to every connection of the user with that ApplicationUserId, as BroadCastMessageFromUser(sender, message).</summary>
    public Task SendMessageToUser(string userId, string message) =>
        Clients.User(userId).SendAsync("BroadCastMessageFromUser", Context.UserIdentifier ?? "", message);

    private void RequireUser()
    {
        if (Context.UserIdentifier is null) throw new HubException("401: this hub method needs a connection made with a token this server issued.");
    }
}
