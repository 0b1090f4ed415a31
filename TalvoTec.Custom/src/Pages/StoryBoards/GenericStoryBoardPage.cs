/*
 * Hosts a wizard whose steps are IStoryBoardPage objects, stacking each step's root view in one
 * grid and showing only the current step. Assigning PageCollection links each step to this page,
 * adds its view to whichever grid is visible, sets the button visibility and preloads the first
 * step with Model. Back and Next freeze the UI, let the current step veto the move, shift the
 * current index by one, preload Model and update the buttons. Because the grid is chosen when a
 * view is added, SetMainView must be called before PageCollection is assigned.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.Interfaces;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TalvoTec.Custom.Pages.StoryBoards;

public partial class GenericStoryBoardPage : ContentPage, IFreezableView
{

    /// <summary>
    /// Created in the constructor with StartFlickering as its callback.
    /// </summary>
    private Timer flickerTimer;
    private int flickerCycle = 2000;

    /// <summary>
    /// The grid chosen by SetMainView; SetMainFrameContent casts it to Grid when it toggles step
    /// visibility.
    /// </summary>
    protected Layout mainView;
    private ObservableCollection<IStoryBoardPage> _PageCollection;
    private IStoryBoardPage currentStoryBoardPage;
    public bool FirstBackButtonVisible { get; set; }
    public bool LastNextButtonVisible { get; set; }
    public string RootPageRoute { get; set; }
    /// <summary>
    /// Raised with a null sender and null args when the last step accepts Next, so subclasses can
    /// finish the wizard.
    /// </summary>
    protected event EventHandler LastNextClicked;
    public ObservableCollection<IStoryBoardPage> PageCollection
    {
        get => _PageCollection;
        set
        {
            // Unsubscribing the old collection stops its later changes from editing the grids.
            if (PageCollection is not null)
            {
                PageCollection.CollectionChanged -= PageCollection_CollectionChanged;
            }
            _PageCollection = value;
            PageCollection.CollectionChanged += PageCollection_CollectionChanged;
            // First() throws on an empty collection, so an assigned collection needs at least one
            // step.
            currentStoryBoardPage = PageCollection.First();

            UpdateBackNextButtonInitialVisibility();
            foreach (var storyBoardPage in PageCollection)
            {
                // Gives each step a reference back to this host page.
                storyBoardPage.StoryBoardHostPage = this;
                UpdateGridChildren(storyBoardPage, true);
            }

            SetMainFrameContent();
            // Model should be set before this assignment so that the first step preloads with it.
            currentStoryBoardPage.PreLoadData(Model);
        }
    }

    /// <summary>
    /// Adds or removes the step's root view in mainGrid1 while it is visible, and otherwise in
    /// mainGrid2.
    /// </summary>
    private void UpdateGridChildren(IStoryBoardPage storyBoardPage, bool addChild)
    {
        if (mainGrid1.IsVisible)
        {
            if (addChild)
            {
                mainGrid1.Children.Add(storyBoardPage.RootView);
            }
            else
            {
                mainGrid1.Children.Remove(storyBoardPage.RootView);
            }
        }
        else
        {
            if (addChild)
            {
                mainGrid2.Children.Add(storyBoardPage.RootView);
            }
            else
            {
                mainGrid2.Children.Remove(storyBoardPage.RootView);
            }
        }
    }

    /// <summary>
    /// Hides the button rather than disabling it, because IsEnabled is reset by FreezeUI and
    /// UnFreezeUI; the next navigation recomputes visibility anyway.
    /// </summary>
    public void DisableNextButton()
    {
        mainButtonPanel.NextButton.IsVisible = false;
    }

    public void EnableNextButton()
    {
        mainButtonPanel.NextButton.IsVisible = true;

    }

    /// <summary>
    /// Only the first item of NewItems or OldItems is handled; Move and Reset only refresh which
    /// child is shown.
    /// </summary>
    private void PageCollection_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        IStoryBoardPage changedStep = null;
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            changedStep = e.NewItems[0] as IStoryBoardPage;
            UpdateGridChildren(changedStep, true);
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            changedStep = e.OldItems[0] as IStoryBoardPage;
            UpdateGridChildren(changedStep, false);
        }
        else if (e.Action == NotifyCollectionChangedAction.Replace)
        {
            changedStep = e.OldItems[0] as IStoryBoardPage;
            UpdateGridChildren(changedStep, false);

            changedStep = e.NewItems[0] as IStoryBoardPage;
            UpdateGridChildren(changedStep, true);
        }

        SetMainFrameContent();
    }
    private void SetMainFrameContent()
    {
        // hides the main grid's children except the page currently shown.
        foreach (IView child in (((mainView as Grid))).Children.AsEnumerable())
        {
            if (child != currentStoryBoardPage.RootView)
            {
                SetChildVisibility(child, false);
            }
            else
            {
                SetChildVisibility(child, true);
            }
        }

    }
    /// <summary>
    /// Children whose type derives from ContentView are toggled through ContentView, and all other
    /// children are toggled through Layout.
    /// </summary>
    private void SetChildVisibility(IView child, bool value)
    {
        if (child.GetType().IsSubclassOf(typeof(ContentView)))
        {
            (child as ContentView).IsVisible = value;
        }
        else
        {
            (child as Layout).IsVisible = value;
        }
    }
    public object Model { get; set; }

    public GenericStoryBoardPage()
    {
        InitializeComponent();
        flickerTimer = new Timer(StartFlickering);
        // Grid 1 is the default; a subclass can switch to grid 2 before it assigns PageCollection.
        SetMainView(1);
        SetExitLabelStatus(false);
    }
    protected void SetExitLabelStatus(bool isVisible)
    {
        ExitLabel.IsVisible = isVisible;
    }
    protected void SetMainView(int mainGridNumber)
    {
        // 1 selects mainGrid1 and shows Frame1ScrollView; any other number selects mainGrid2 and
        // hides that scroll view.
        if (mainGridNumber == 1)
        {
            mainView = mainGrid1;
            mainGrid1.IsVisible = true;
            mainGrid2.IsVisible = false;
            Frame1ScrollView.IsVisible = true;

        }
        else
        {
            mainView = mainGrid2;
            mainGrid1.IsVisible = false;
            mainGrid2.IsVisible = true;
            Frame1ScrollView.IsVisible = false;
        }
    }
    /// <summary>
    /// On the first step, returning false leaves the hardware back press to the platform; otherwise
    /// it runs the Back button path and consumes the press.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        if (PageCollection.First() == currentStoryBoardPage)
            return false;
        MoveToPreviousPage();
        return true;

    }
    public async void BackButton_Clicked(object sender, EventArgs e)
    {
        FreezeUI();
        // On the first step, Back leaves the wizard by routing to RootPageRoute when one is set,
        // and otherwise does nothing.
        if (PageCollection.First() == currentStoryBoardPage)
        {
            if (RootPageRoute is not null)
            {
                await Shell.Current.GoToAsync(RootPageRoute);
            }

            UnFreezeUI();
            return;
        }

        // The step can veto the move by returning false, which keeps it on screen.
        if (!(await currentStoryBoardPage.Back()))
        {
            UnFreezeUI();
            return;
        }

        // For example, with the current step at index 2, index 1 becomes current, is preloaded,
        // and only then is shown.
        currentStoryBoardPage = PageCollection[PageCollection.IndexOf(currentStoryBoardPage) - 1];
        await currentStoryBoardPage.PreLoadData(Model);

        UpdateBackNextButtonVisibility();
        SetMainFrameContent();
        UnFreezeUI();

    }

    public async void NextButton_Clicked(object sender, EventArgs e)
    {
        FreezeUI();
        if (!(await currentStoryBoardPage.Next()))
        {
            UnFreezeUI();
            return;
        }

        // Next on the last step does not advance; it only signals completion through
        // LastNextClicked.
        if (PageCollection.Last() == currentStoryBoardPage)
        {
            LastNextClicked?.Invoke(null, null);
            UnFreezeUI();
            return;
        }

        // Moving from index 1 to 2 shows the new step before its data preload is awaited.
        currentStoryBoardPage = PageCollection[PageCollection.IndexOf(currentStoryBoardPage) + 1];
        UpdateBackNextButtonVisibility();
        SetMainFrameContent();
        await currentStoryBoardPage.PreLoadData(Model);
        UnFreezeUI();
    }

    private void UpdateBackNextButtonVisibility()
    {
        // When FirstBackButtonVisible is false, Back is hidden only on the first step; when it is
        // true, Back stays visible everywhere.
        if (!FirstBackButtonVisible)
        {
            if (PageCollection.First() == currentStoryBoardPage)
                mainButtonPanel.BackButton.IsVisible = false;
            else
                mainButtonPanel.BackButton.IsVisible = true;
        }
        else
        {
            mainButtonPanel.BackButton.IsVisible = true;
        }

        // When LastNextButtonVisible is false, Next is hidden on the last step; with three steps
        // it disappears on the third.
        if (!LastNextButtonVisible)
        {
            if (PageCollection.Last() == currentStoryBoardPage)
                mainButtonPanel.NextButton.IsVisible = false;
            else
                mainButtonPanel.NextButton.IsVisible = true;
        }
        else
        {
            mainButtonPanel.NextButton.IsVisible = true;
        }
    }
    private void UpdateBackNextButtonInitialVisibility()
    {

        if (!FirstBackButtonVisible)
            mainButtonPanel.BackButton.IsVisible = false;
        else
            mainButtonPanel.BackButton.IsVisible = true;

        if (!LastNextButtonVisible)
        {
            // Next is hidden at start only when there is a single step; otherwise it keeps its
            // current visibility.
            if (PageCollection.Count == 1)
                mainButtonPanel.NextButton.IsVisible = false;
        }
        else
        {
            mainButtonPanel.NextButton.IsVisible = true;
        }
    }


    /// <summary>
    /// Takes the same path as tapping Next, including the freeze and the step's veto; it is async
    /// void, so it returns before the move completes.
    /// </summary>
    public void MoveToNextPage()
    {
        NextButton_Clicked(mainButtonPanel.NextButton, null);
    }
    public void MoveToPreviousPage()
    {
        BackButton_Clicked(mainButtonPanel.BackButton, null);
    }
    /// <summary>
    /// Signature matches a timer callback so flickerTimer can invoke it.
    /// </summary>
    public async void StartFlickering(object timer)
    {
        await Animator.FlickerEffect(mainButtonPanel.NextButton, AnimationSpeed.Slow, null);
    }
    public async System.Threading.Tasks.Task StopFlickering()
    {
        await Animator.ResetFlickerEffect(mainButtonPanel.NextButton, AnimationSpeed.Medium, null);
    }

    #region IFreezableView

    /// <summary>
    /// Disables both buttons and shows a blocker overlay; each exit of the Back and Next handlers
    /// calls UnFreezeUI to undo this.
    /// </summary>
    public void FreezeUI()
    {
        mainButtonPanel.NextButton.IsEnabled = false;
        mainButtonPanel.BackButton.IsEnabled = false;
        mainActivityIndicator.IsRunning = true;
        BlockerVerticalLayout.IsVisible = true;
    }

    public void UnFreezeUI()
    {
        mainActivityIndicator.IsRunning = false;
        BlockerVerticalLayout.IsVisible = false;
        mainButtonPanel.NextButton.IsEnabled = true;
        mainButtonPanel.BackButton.IsEnabled = true;
    }

    #endregion

    protected void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }
    protected void ExitLabel_Tapped(object sender, TappedEventArgs e)
    {
        // Pops the modal stack when this page was shown modally, and otherwise pops the regular
        // navigation stack.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            Shell.Current.Navigation.PopModalAsync();
        }
        else
        {
            Shell.Current.Navigation.PopAsync();
        }
    }
}
