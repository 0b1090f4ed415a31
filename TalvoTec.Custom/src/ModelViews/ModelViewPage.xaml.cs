/*
 * A base page that shows a view model's root view in two frames, one read-only and one editable,
 * and drives the CRUD buttons around them. The root view's IsEnabled flag is the single mode
 * switch: the edit/discard button toggles it, and RootView_PropertyChanged responds by swapping
 * the visible frame and choosing which buttons appear. RegisterRootViewEvents has to run first, so
 * that this handler is attached and both frames have content. Save and delete freeze the page
 * behind a blocker layout, call the view model's remote operations, raise BackButtonPressed and
 * then pop the page. CurrentModalViewPage holds whichever page was last constructed or navigated
 * to.
 */
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ViewModels;
using System.ComponentModel;

namespace TalvoTec.Custom.ModelViews;

public abstract partial class ModelViewPage : ContentPage, IStandAloneAndStoryBoardPage
{
    bool _HideEditDiscardButton;
    bool _HideSaveButton;
    bool _ShowStatusButton;
    bool _HideDeleteButton;
    /// <summary>
    /// Records which of the two frames is currently shown; RootView_PropertyChanged sets it on
    /// every mode change.
    /// </summary>
    Border mainFrame;
    protected string OriginalViewModel;

    public abstract ModelViewViewModel MVVM { get; set; }

    protected abstract void Reset();

    bool _IsNewModel;
    /// <summary>
    /// Setting true hides the whole CRUD panel; setting false leaves the panel's visibility
    /// unchanged.
    /// </summary>
    public bool IsNewModel
    {
        get => _IsNewModel;
        set
        {
            _IsNewModel = value;
            if (value)
            {
                mainCrudPanel.IsVisible = false;
            }

            OnPropertyChanged();
        }
    }

    /// <summary>
    /// These Hide/Show flags set control visibility at once, and RootView_PropertyChanged reads
    /// them again on each mode change, so they act as lasting preferences.
    /// </summary>
    public bool HideEditDiscardButton
    {
        get => _HideEditDiscardButton;
        set
        {
            _HideEditDiscardButton = value;
            EditDiscardButton.IsVisible = !HideEditDiscardButton;
        }
    }

    public bool HideSaveButton
    {
        get => _HideSaveButton;
        set
        {
            _HideSaveButton = value;
            SaveUpdateButton.IsVisible = !HideSaveButton;
        }
    }

    public bool ShowStatusButton
    {
        get => _ShowStatusButton;
        set
        {
            _ShowStatusButton = value;
            mainStatusViewer.IsVisible = value;
            OnPropertyChanged();
        }
    }

    public bool HideDeleteButton
    {
        get => _HideDeleteButton;
        set
        {
            _HideDeleteButton = value;
            DeleteButton.IsVisible = !HideDeleteButton;
        }
    }

    public event EventHandler BackButtonPressed;

    public Page DisplayHelper { get; set; }
    public ActivityIndicator ActivityIndicatorHelper { get; set; }

    public static ModelViewPage CurrentModalViewPage { get; set; }

    public ModelViewPage()
    {
        InitializeComponent();

        DisplayHelper = this;
        ActivityIndicatorHelper = mainActivityIndicator;
        CurrentModalViewPage = this;

        //Default Crud Controls Behavior
        HideDeleteButton = false;//shown by default
        HideEditDiscardButton = false;//shown by default
        HideSaveButton = false;//shown by default
        ShowStatusButton = false; //hidden by default.
        // This must come after HideSaveButton = false, which made the button visible; the page
        // then starts in read-only mode with no save button.
        SaveUpdateButton.IsVisible = false;//will be toggled automatically. this is read only default.
        NavigatedTo += ModelViewPage_NavigatedTo;
    }

    protected override bool OnBackButtonPressed()
    {
        // BackButtonPressed is raised with a null sender and null args before the default back
        // handling runs.
        BackButtonPressed?.Invoke(null, null);
        return base.OnBackButtonPressed();
    }

    public void FreezeUI()
    {
        // The blocker's visibility doubles as the frozen flag, so repeated FreezeUI calls do
        // nothing. UnFreezeUI uses the same check in reverse.
        if (BlockerVerticalLayout.IsVisible)
        {
            return;
        }

        BlockerVerticalLayout.IsVisible = true;
        ActivityIndicatorHelper.IsRunning = true;
        SaveUpdateButton.IsEnabled = false;
        (MVVM.RootView as IFreezableView).FreezeUI();
    }

    public void UnFreezeUI()
    {
        if (!BlockerVerticalLayout.IsVisible)
        {
            return;
        }

        BlockerVerticalLayout.IsVisible = false;
        ActivityIndicatorHelper.IsRunning = false;
        SaveUpdateButton.IsEnabled = true;
        (MVVM.RootView as IFreezableView).UnFreezeUI();
    }

    private void ModelViewPage_NavigatedTo(object sender, NavigatedToEventArgs e)
    {
        // BackImage_Tapped pops the modal stack, so the back image is shown only when this page is
        // on that stack.
        if (Shell.Current.Navigation.ModalStack.Contains(this))
        {
            BackImage.IsVisible = true;
        }

        CurrentModalViewPage = this;
    }

    public void RegisterRootViewEvents(object model)
    {
        // The handler is attached before the binding context is set. mainFrame1 hosts the
        // read-only view and mainFrame2 the editable one.
        MVVM.RootView.PropertyChanged += RootView_PropertyChanged;
        MVVM.RootView.BindingContext = model;

        mainFrame1.Content = MVVM.RootViewReadOnly;
        mainFrame2.Content = MVVM.RootView;
    }

    private void RootView_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Only IsEnabled changes matter. Disabled means read-only mode; enabled means edit mode.
        if (e.PropertyName == "IsEnabled")
        {
            if (!MVVM.RootView.IsEnabled)
            {
                mainFrame1.IsVisible = true;
                mainFrame2.IsVisible = false;
                mainFrame = mainFrame1;

                if (!HideDeleteButton)
                {
                    DeleteButton.IsVisible = true;
                }

                if (!HideEditDiscardButton)
                {
                    EditDiscardButton.IsVisible = true;
                }

                if (ShowStatusButton)
                {
                    mainStatusViewer.IsVisible = true;
                }

                SaveUpdateButton.IsVisible = false;

                // A ModelPK of "0" marks a record that has not been saved, so the status viewer
                // loads only for stored records.
                if (MVVM.ModelPK != "0")
                {
                    // Takes the text before the first "s/" in EndPointGet. For example,
                    // "Customers/GetAll" splits into "Customer" and "GetAll", which gives
                    // "Customer".
                    var endpointVm = MVVM.EndPointGet.Split(new string[] { "s/" }, StringSplitOptions.RemoveEmptyEntries)[0];
                    mainStatusViewer.InitializeStatusViewer($"Users/RetrieveIndividualModelStatus/{MVVM.ModelPK}/{endpointVm}", new AccountTemplates.Views.SubViews.IndividualModelStatusHeaderView(), "IndividualModelStatusDataTemplate", mainActivityIndicator);
                }
            }
            else
            {
                mainFrame2.IsVisible = true;
                mainFrame1.IsVisible = false;
                mainFrame = mainFrame2;
                DeleteButton.IsVisible = false;
                mainStatusViewer.IsVisible = false;

                if (!HideSaveButton)
                {
                    SaveUpdateButton.IsVisible = true;
                }

                if (!HideEditDiscardButton)
                {
                    EditDiscardButton.IsVisible = true;
                }

                // For a record that has not been saved, only the save button (if allowed) stays
                // visible in edit mode.
                if (MVVM.ModelPK == "0")
                {
                    DeleteButton.IsVisible = false;
                    EditDiscardButton.IsVisible = false;
                }

            }
        }
    }

    public virtual async Task PreLoadData()
    {
        var readRootView = MVVM.RootViewReadOnly;
        var fullRootView = MVVM.RootView;

        // Both views are bound to the same object returned by UpdateLocalModel, so they always
        // show the same data.
        var updateObj = await MVVM.UpdateLocalModel();

        readRootView.BindingContext = fullRootView.BindingContext = updateObj;
    }

    protected async void EditDiscardButton_Clicked(object sender, EventArgs e)
    {
        var SenderImage = sender as Image;
        var currentSource = SenderImage.Source as FileImageSource;

        // The button's current image file encodes its state. The cancel icon means editing is in
        // progress, so this step discards: it returns to read-only, calls Reset and reloads the
        // data. The pen icon means read-only, so it starts editing. Either change to IsEnabled
        // then reaches RootView_PropertyChanged.
        if (currentSource.File == "cancel_icon_big.png")
        {
            RestoreOrignalView();
            Reset();
            await PreLoadData();
            return;
        }

        if (currentSource.File == "pen.png")
        {
            EnableEditView(SenderImage);
        }
    }

    private void EnableEditView(Image thisImage)
    {
        MVVM.RootView.IsEnabled = true;
        thisImage.Source = ImageSource.FromFile("cancel_icon_big.png");
    }

    private void RestoreOrignalView()
    {
        MVVM.RootView.IsEnabled = false;
        EditDiscardButton.Source = ImageSource.FromFile("pen.png");
    }

    protected async void DeleteButton_Clicked(object sender, EventArgs e)
    {
        // If the prerequisites fail or the user declines, the method returns before the UI is
        // frozen.
        var allowDelete = await MVVM.RunDeletePreRequisites();
        if (!allowDelete)
        {
            return;
        }

        var confirmation = await Shell.Current.DisplayAlert("Delete Confirmation", "Please confirm that you want to delete the record?", "Yes", "No");
        if (!confirmation)
        {
            return;
        }

        FreezeUI();
        await MVVM.DeleteRemoteModel();

        // Listeners are notified before the page is popped. The page is popped from the modal
        // stack if it is there, and otherwise from the regular stack.
        BackButtonPressed?.Invoke(null, null);
        await (Shell.Current.Navigation.ModalStack.Contains(this) ? Shell.Current.Navigation.PopModalAsync() : Shell.Current.Navigation.PopAsync());
        UnFreezeUI();
    }

    protected async void BackImage_Tapped(object sender, TappedEventArgs e)
    {
        BackButtonPressed?.Invoke(null, null);
        await Shell.Current.Navigation.PopModalAsync();
    }

    protected async void SaveUpdateButton_Clicked(object sender, EventArgs e)
    {
        FreezeUI();

        // If the update fails, the page stays in edit mode and is only unfrozen, so the user can
        // retry. If it succeeds, the page returns to read-only before leaving.
        var success = await MVVM.UpdateRemoteModel();

        if (success)
        {
            RestoreOrignalView();
            BackButtonPressed?.Invoke(null, null);
            await (Shell.Current.Navigation.ModalStack.Contains(this) ? Shell.Current.Navigation.PopModalAsync() : Shell.Current.Navigation.PopAsync());
        }
        UnFreezeUI();
    }

    protected void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        //this is here to block interactions with the view.
    }
}
