/*
 * Shows a titled list of videos and opens a modal player page for the tapped entry. The
 * constructor binds a copy of the given list to the collection view. The tap handler reads the
 * tapped item's title and URL, and shows a blocking overlay with a spinner around the navigation.
 */
using System.CodeDom.Compiler;
using ModelsSharedProject.DataModels.DTOs;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.Pages.SubPages.Media;

public partial class VideoListPage : ContentPage
{
    public VideoListPage(List<VideoListItemDto> videoList, string moduleName)
    {
        InitializeComponent();
        mainTitleLabel.Text = "Tutorials for "+moduleName;
        // The ObservableCollection constructor copies the elements, so later changes to the
        // caller's list do not reach the view.
        mainCollectionView.ItemsSource = new ObservableCollection<VideoListItemDto>(videoList);
    }

    private void VideoTapped(object sender, TappedEventArgs e)
    {
        FreezeUI();
        Animator.SpongeEffect(sender, AnimationSpeed.Fast, 0.8);
        var itemBorder = sender as CustomItemBorder;
        // The handler expects the sender to be a CustomItemBorder whose AttachedViewModel holds a
        // VideoListItemDto.
        var videoItem = itemBorder.AttachedViewModel as VideoListItemDto;
        var videoTitle = videoItem.Title;
        var videoUrl = videoItem.VideoUrl;
        // The push is not awaited, so UnFreezeUI runs as soon as navigation starts.
        Shell.Current.Navigation.PushModalAsync(new VideoPlayPage(videoTitle, videoUrl));
        UnFreezeUI();
    }

    public void FreezeUI()
    {
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }
}
