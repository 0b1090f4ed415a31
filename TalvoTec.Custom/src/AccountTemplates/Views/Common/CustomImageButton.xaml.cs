/*
 * A reusable tappable tile that wraps an image, a label, a spinner overlay, a padlock, a
 * notification marker and a tutorial link, with most public properties writing straight through to
 * those child views. Setting LogicalId checks the module against the list allowed for non-branch
 * users and shows the padlock if it is not allowed. A tap repeats that check, logs a usage event
 * when a JWT token exists, and then raises Tapped. StartAnimation and StopAnimation share the
 * stopAnimating flag. Tapping the tutorial link fetches the videos for LogicalId while the home
 * page is frozen.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Pages.SubPages.Media;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs;
using Plugin.Maui.Audio;

namespace TalvoTec.Custom.AccountTemplates.Views.Common;

public partial class CustomImageButton : ContentView
{

	public event EventHandler<EventArgs> Tapped;

	public double OpacityForSpinnerAnimation { get; set; } = 0.5;
	/// <summary>
	/// StopAnimation sets this flag, and the loop reads it only after a whole animation step
	/// finishes, so a stop takes effect up to one cycle later.
	/// </summary>
	private bool stopAnimating=false;

    private double? _LogicalId=null;

  

    public double? LogicalId
	{
		get => _LogicalId;
		set
		{
			_LogicalId = value;

			// The padlock is only ever made visible here; a later null or allowed value does not
			// hide it again.
			if (LogicalId != null)
			{
                if (StaticReferences.IsUserANonBranchUser)
                {
                    // The cast truncates the double, so 4.7 is checked as module 4.
                    if (!StaticReferences.AllowedModulesForNonBranchUsers.Contains((int)LogicalId))
                        padLockImage.IsVisible = true;
				}

            }
            OnPropertyChanged();

		}
	}
	/// <summary>
	/// Each size property reads and writes the matching request on mainImage, so getters report the
	/// image's values rather than the tile's.
	/// </summary>
	public double ImageHeightRequest
	{
		get => mainImage.HeightRequest;
		set
		{
			mainImage.HeightRequest = value;
			OnPropertyChanged();
		}
	}
	public double ImageWidthRequest
	{
		get => mainImage.WidthRequest;
		set
		{
			mainImage.WidthRequest = value;
			OnPropertyChanged();
		}
	}
	public double MaxHeightRequest
	{
		get => mainImage.MaximumHeightRequest;
		set
		{
			mainImage.MaximumHeightRequest = value;
			OnPropertyChanged();
		}
	}
	public double MinHeightRequest
	{
		get => mainImage.MinimumHeightRequest;
		set
		{
			mainImage.MinimumHeightRequest = value;
			OnPropertyChanged();
		}
	}
	public double MaxWidthRequest
	{
		get => mainImage.MaximumWidthRequest;
		set
		{
			mainImage.MaximumWidthRequest = value;
			OnPropertyChanged();
		}
	}
	public double MinWidthRequest
	{
		get => mainImage.MinimumWidthRequest;
		set
		{
			mainImage.MinimumWidthRequest = value;
			OnPropertyChanged();
		}
	}

	public string Source
	{
		// The getter expects a FileImageSource, which the setter below always creates.
		get => (mainImage.Source as Microsoft.Maui.Controls.FileImageSource).File;
		set
		{
			mainImage.Source = ImageSource.FromFile(value);
			OnPropertyChanged();
		}

	}

	public string LabelTitle
	{
		get => mainLabel.Text;
		set
		{
			mainLabel.Text = value;
			OnPropertyChanged();
		}

	}

	public bool IsSpinnerVisible
	{
		get => mainAnimationImage.IsVisible;
		set
		{
			mainAnimationImage.IsVisible = value;
			OnPropertyChanged();
		}

	}

	public bool HideTutorialLink
	{
		get => !mainTutorialLabel.IsVisible;
		set
		{
			mainTutorialLabel.IsVisible = !value;
			OnPropertyChanged();
		}

	}
	public CustomImageButton()
	{
		InitializeComponent();
	}
	

	public void IndicateNotification()
	{
		NotificationButton.IsVisible = true;

	}

    public void DeIndicateNotification()
    {
        NotificationButton.IsVisible = false;

    }

    public bool GetNotificationButtonStatus()
    {
        return NotificationButton.IsVisible;

    }

    /// <summary>
    /// The sponge animation plays before the access check, and a denied user returns early, so no
    /// usage event is posted and Tapped is not raised.
    /// </summary>
    private async void mainImage_Tapped(object sender, EventArgs e)
	{
		await Animator.SpongeEffect(sender, AnimationSpeed.Fast);

        if (this.LogicalId != null)
        {
            if (StaticReferences.IsUserANonBranchUser)
            {
                if (!StaticReferences.AllowedModulesForNonBranchUsers.Contains((int)LogicalId))
                {

                    await Shell.Current.DisplayAlert("Access Denied", "This module is only available to users accociated with participating schools. Please contact your school.", "Ok");
                    return;
                }
            }
        }

        

        // Usage is logged only for a signed-in user with a token and a set LogicalId; the result
        // of the post is not used here.
        if (StaticReferences.DataBase.MainUserInfoAccount.JWTToken is not null)
		{
			if (LogicalId != null)
			{
                var moduleEvent = new ModuleUsageEvent() { AppModuleLogicalId = (int)LogicalId, UsageRole = StaticReferences.CurrentRole };
                StaticReferences.HttpCommsObject.PostEntity<ModuleUsageEvent>(moduleEvent, "Analytics/LogUsageAnalytics", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            }
			
        }
		

		// Handlers receive this control as the sender and the original tap arguments.
		if (Tapped != null)
		 this.Tapped(this, e);


	}
	public async void StartAnimation(bool spinnerSimulation = true, double f = 0.5 , uint timeStep=1000)
	{
		// Resetting the flag stops an earlier StopAnimation call from ending this new run after
		// its first cycle.
		stopAnimating = false;
		if (spinnerSimulation)
		{
			mainAnimationImage.IsVisible = true;
			mainAnimationImage.Opacity = 1;
			mainImage.Opacity = OpacityForSpinnerAnimation;
			// Runs at most 100 cycles. With the default timeStep of 1000 ms, each cycle is one
			// second, so the run lasts up to 100 s; if no stop arrives, the spinner stays visible
			// afterwards.
			for (int i = 0; i < 100; i++)
			{
                await mainAnimationImage.RotateTo(360, timeStep);
                // Rotation is reset to 0 so the next RotateTo(360) turns a full circle again
                // instead of starting at 360 and not moving.
                mainAnimationImage.Rotation = 0;
                if (stopAnimating)
				{
					mainAnimationImage.IsVisible = false;
                    mainAnimationImage.Opacity = 0;
                    mainImage.Opacity = 1;
                    break;
				}
			}
		}
		else
		{
            for (int i = 0; i < 100; i++)
            {
                // With f = 0.5, each cycle grows the image to 1.5 and back to 1, taking 2 ×
                // timeStep. The stop check comes after the return to scale 1, so the image always
                // ends at normal size.
                await mainImage.ScaleTo(1+ f, timeStep);
                await mainImage.ScaleTo(1, timeStep);
                if (stopAnimating)
				{
                    
                    break;
				} 
            }
			
		}
			
	}

    public void StopAnimation()
    {
		stopAnimating = true;
    }

	private void TutorialTapped(object sender, TappedEventArgs e)
	{
		// The returned task is not awaited, so the tap handler finishes at once.
		FetchAndDisplayMultipleTutorialVideos(sender);
	}

	private async Task FetchAndDisplayMultipleTutorialVideos(object sender)
	{
        // The UI is unfrozen in the finally block, so it is unfrozen even when an exception is thrown.
        StaticReferences.CurrentHomePage.FreezeUI();
        try
        {
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast);

		var result = await StaticReferences.HttpCommsObject.GetEntity<List<VideoListItemDto>>($"Users/GetMultipleTutorialLinks/{LogicalId.ToString()}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
		if (result.Object != null)
		{
			if (result.Object.Count > 0)
			{
				// A single video opens modally in the player. Several videos open a list page
				// titled with this tile's label. An empty list shows an alert, and a null result
				// does nothing before the UI is unfrozen.
				if (result.Object.Count == 1)
				{
					//if only 1 tutorial is avilable just start it up, no need to display the button then
					string movieTitle= result.Object[0].Title;
                    string pathOrLink = result.Object[0].VideoUrl;
					
					await Shell.Current.Navigation.PushModalAsync(new VideoPlayPage(movieTitle, pathOrLink));



                }
				else
				{
                    await Shell.Current.Navigation.PushAsync(new VideoListPage(result.Object, this.LabelTitle));
                }
			}
			else
			{
				await Shell.Current.DisplayAlert("Missing Tutorials", "No tutorials have been uploaded yet", "Ok");

            }
		} 
        }
        finally
        {
        StaticReferences.CurrentHomePage.UnFreezeUI();
        }

    }


    private async Task FetchAndDisplayTutorialVideo(object sender)
    {
        StaticReferences.CurrentHomePage.FreezeUI();
        await Animator.SpongeEffect(sender, AnimationSpeed.Fast);

        // Expects a pair where Item1 is the video title and Item2 is its path or link.
        var result = await StaticReferences.HttpCommsObject.GetEntity<Tuple<string, string>>($"Users/GetTutorialLink/{LogicalId.ToString()}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        if (result.Object != null)
        {
            string movieTitle = result.Object.Item1;
            string pathOrLink= result.Object.Item2;


            await Shell.Current.Navigation.PushModalAsync(new VideoPlayPage(movieTitle, pathOrLink));

        }
        StaticReferences.CurrentHomePage.UnFreezeUI();

    }


}
