/*
 * Lists models and opens a modal detail page for a tapped item or for a new one; subclasses supply
 * those pages through the two abstract factory methods. Each tap handler freezes the UI, runs its
 * checks, builds the page, calls its PreLoadData, pushes it modally and sets
 * IsDisplayingModalViewPage. On each early return it handles, the handler unfreezes the UI. When
 * navigation comes back to this page with the flag set, the flag is cleared and the view model's
 * data is reloaded, so the list shows changes made in the modal page.
 */
using Microsoft.Maui.Controls.Xaml;



namespace TalvoTec.Custom.ModelViews
{
    public abstract partial class ModelViewHostPage : ContentPage, Custom.Interfaces.IStandAloneAndStoryBoardPage, Custom.Interfaces.IFreezableView
    {
        ModelViewPage selectedModelPage;
        ModelViewPage newModelViewPage;

        public ViewModels.ModelViewHostViewModel MVHVM { get; set; }


        public Page DisplayHelper { get; set; }
        public ActivityIndicator ActivityIndicatorHelper { get; set; }

        private bool IsDisplayingModalViewPage = false;

        /// <summary>
        /// Subclasses return the page for the given model, or null to cancel; on null, both tap
        /// handlers unfreeze and stop.
        /// </summary>
        protected abstract Task<ModelViewPage> GetSelectedModelViewPage(object model);
        protected abstract Task<ModelViewPage> GetNewModelViewPage();

        public ModelViewHostPage(ViewModels.ModelViewHostViewModel mvhvm)
        {
            InitializeComponent();
            this.DisplayHelper = this;
            this.ActivityIndicatorHelper = this.mainActivityIndicator;
            this.MVHVM = mvhvm;
            this.MVHVM.DisplayHelper = this;
            // The list shows the view model's collection object itself, so refreshing that
            // collection changes what is displayed.
            this.mainCustomListView.ItemsSource = this.MVHVM.ModelsCollection;
            this.NavigatedTo += ModelViewHostPage_NavigatedTo;
        }

        protected void DisableModelCreationAbility()
        {
            this.mainAddModelImage.IsVisible = false;
            this.mainAddModelLabel.IsVisible = false;
        }

        protected async void ModelViewHostPage_NavigatedTo(object sender, NavigatedToEventArgs e)
        {

            // NavigatedTo also fires on ordinary arrivals; the flag limits reloading to returns
            // from a modal page that this host pushed.
            if(this.IsDisplayingModalViewPage == true)
            {
                this.IsDisplayingModalViewPage = false;
                await this.LoadHostPageData();
            }

        }

        public async Task<bool> LoadHostPageData()
        {
            return await this.MVHVM.PreLoadData();
        }

        protected virtual async void ContentPage_Appearing(object sender, EventArgs e)
        {
            
        }




        /// <summary>
        /// A blocker layout is shown while frozen. UnFreezeUI reverses each of these steps and has
        /// to follow every FreezeUI call.
        /// </summary>
        public void FreezeUI()
        {
            this.mainAddModelImage.IsEnabled = false;
            this.mainAddModelLabel.IsEnabled = false;
            this.mainActivityIndicator.IsRunning = true;
            this.mainCustomListView.IsEnabled = false;
            this.BlockerVerticalLayout.IsVisible = true;
        }
        public void UnFreezeUI()
        {
            this.mainAddModelImage.IsEnabled = true;
            this.mainAddModelLabel.IsEnabled = true;
            this.mainActivityIndicator.IsRunning = false;
            this.mainCustomListView.IsEnabled = true;
            this.BlockerVerticalLayout.IsVisible = false;
        }


        protected virtual async void mainCustomListView_Tapped(object sender, EventArgs e)
        {
            this.FreezeUI();

            // Nothing opens when the list is empty or no item is selected.
            if (this.MVHVM.ModelsCollection.Count == 0 || this.MVHVM.SelectedModel == null)
            {
                this.UnFreezeUI();
                return;
            }

            // With RegisterOnSuccessfullPin set, a tap only refreshes the collection and opens no
            // detail page.
            if (this.MVHVM.RegisterOnSuccessfullPin)
            {
                await this.MVHVM.RefreshCollection();
                this.UnFreezeUI();
                return;
            }


            this.selectedModelPage = await this.GetSelectedModelViewPage(this.MVHVM.SelectedModel);

            if (this.selectedModelPage == null)
            {
                this.UnFreezeUI();
                return;
            }

            await this.selectedModelPage.PreLoadData();


            // A failed push is swallowed: the flag stays false, so no reload happens on return,
            // and the UI is still unfrozen below.
            try
            {
                await Shell.Current.Navigation.PushModalAsync(this.selectedModelPage);
                this.IsDisplayingModalViewPage = true;
            }
            catch (Exception)
            {
                //Ignore
            }

            this.UnFreezeUI();
        }

        protected virtual async void NewModelTapGestureRecognizerTapped(object sender, EventArgs e)
        {
            this.FreezeUI();

            // A false PinPrompt result stops creation.
            if (!await this.MVHVM.PinPrompt())
            {
                this.UnFreezeUI();
                return;
            }

            // Either PIN flag turns the add action into a collection refresh.
            if (this.MVHVM.RegisterOnSuccessfullPin || this.MVHVM.ForceExitOnSuccessfullPin)
            {
                await this.MVHVM.RefreshCollection();
                this.UnFreezeUI();
                return;
            }


            this.newModelViewPage = await this.GetNewModelViewPage();

            if (this.newModelViewPage == null)
            {
                this.UnFreezeUI();
                return;
            }

            // The page is marked new and made editable before preloading, whatever the page's own
            // setup decided.
            this.newModelViewPage.IsNewModel = true;

            this.newModelViewPage.MVVM.RootView.IsEnabled = true;

            await this.newModelViewPage.PreLoadData();
            await Shell.Current.Navigation.PushModalAsync(this.newModelViewPage);
            this.IsDisplayingModalViewPage = true;

            this.UnFreezeUI();
        }

        private async void SelectedModelPage_Disappearing(object sender, EventArgs e)
        {
            if (await this.MVHVM.RefreshCollection())
            {
                (sender as Page).Disappearing -= this.SelectedModelPage_Disappearing;
            }
        }
        private async void NewModelPage_Disappearing(object sender, EventArgs e)
        {
            if (await this.MVHVM.RefreshCollection())
            {
                (sender as Page).Disappearing -= this.NewModelPage_Disappearing;
            }
        }






        protected void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {

        }
    }
}
