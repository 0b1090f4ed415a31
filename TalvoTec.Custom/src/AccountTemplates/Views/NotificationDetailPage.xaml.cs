/*
 * Displays one stored notification: the page binds to it, passes its uploads as DTOs to the
 * attachments view, and sets up a per-notification status viewer that only staff roles see.
 */
using TalvoTec.Custom.AccountTemplates.Models;

namespace TalvoTec.Custom.AccountTemplates.Views;

public partial class NotificationDetailPage : ContentPage
{
    public NotificationDetailPage (LocalDBNotification notification)
    {
        InitializeComponent();
        // Each carriage return becomes a line feed, so "\r\n" yields two line breaks; this edits
        // the caller's object, and a null description stays null.
        notification.Description = notification.Description?.Replace("\r", "\n");

        BindingContext = notification;

        var attachmentList = StaticReferences.DataBase.GetUploadsForNotification( notification );
        // A null list leaves the attachments view uninitialized.
        if ( attachmentList != null )
        {
            mainAttachmentsHandler.InitializeAttachmentsView( attachmentList.Select( u => new ModelsSharedProject.DataModels.DTOs.UploadDTO
            {
                UploadType = u.UploadType,
                Url = u.Url
            } ).ToList() );
        }

        mainStatusViewer.InitializeStatusViewer( $"Users/RetrieveIndividualModelStatus/{notification.RemoteNotificationId}/AppNotification", new Views.SubViews.IndividualModelStatusHeaderView(),
            "IndividualModelStatusDataTemplate", mainActivityIndicator );
        if ( StaticReferences.IsCurrentRoleAStaffRole )
        {
            mainStatusViewer.IsVisible = true;
        }
        else
        {
            mainStatusViewer.IsVisible = false;
        }
    }
}
