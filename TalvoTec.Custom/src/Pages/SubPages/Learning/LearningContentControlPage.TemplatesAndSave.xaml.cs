using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.Pages.Home;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.ReinforcementLearning;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.Pages.SubPages.Learning;

public partial class LearningContentControlPage : ContentPage, IFreezableView
{
    // The code-built series template (LearningContentControlPage.SeriesTemplate.xaml.cs) reaches the page's handlers through root.
    private sealed partial class te
    {
        private readonly LearningContentControlPage root;

        internal te(LearningContentControlPage root)
        {
            this.root = root;
        }
    }

    /// <summary>
    /// Each level's list gets the card of its level: grades and subjects a plain card, chapters the
    /// XAML card, series the code-built card, tutorials and slides their own.
    /// </summary>
    private void SetItemTemplates()
    {
        mainGradesCollection.ItemTemplate = CreateItemTemplate(GradeItem_Tapped);
        mainSubjectsCollection.ItemTemplate = CreateItemTemplate(SubjectItem_Tapped);
        mainChaptersCollection.ItemTemplate = (DataTemplate)Resources["LoadDataTemplate"];
        mainSeriesCollection.ItemTemplate = new DataTemplate(new te(this).LoadDataTemplate);
        mainTutorialsCollection.ItemTemplate = CreateTutorialItemTemplate();
        mainSlidesCollection.ItemTemplate = CreateSlideItemTemplate();
    }

    private DataTemplate CreateItemTemplate(EventHandler<TappedEventArgs> tapped)
    {
        return new DataTemplate(() =>
        {
            var itemBorder = new CustomItemBorder();
            itemBorder.BindingContextChanged += CustomItemBorder_BindingContextChanged;
            itemBorder.Loaded += CustomItemBorder_Loaded;

            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += tapped;
            itemBorder.GestureRecognizers.Add(tapGesture);

            var grid = new Grid
            {
                RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Star) },
                ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) }
            };

            var titleLabel = new Label { LineBreakMode = LineBreakMode.WordWrap, Margin = new Thickness(10, 10, 0, 0) };
            titleLabel.SetBinding(Label.TextProperty, new Binding("Title"));
            grid.Add(titleLabel, 0, 0);

            var itemCheckBox = new CheckBox { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };
            itemCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsEnabled", BindingMode.TwoWay));
            itemCheckBox.CheckedChanged += ItemCheckBox_CheckedChanged;
            grid.Add(itemCheckBox, 0, 1);

            itemBorder.Content = grid;
            return itemBorder;
        });
    }

    /// <summary>
    /// Once the page is shown, a single grade opens by itself.
    /// </summary>
    private void ContentPage_Loaded(object sender, EventArgs e)
    {
        if (mainGradesCollection.ItemsSource == null)
            return;

        CheckAndExpandSingleChildIfNeeded(GetCurrentContentStructure().Cast<ILearningRelated>().ToList(), GradeItem_Tapped);
    }

    /// <summary>
    /// A card is loaded once its binding has set the check box, so from here on a change of the
    /// check box is the user's and cascades.
    /// </summary>
    private void CustomItemBorder_Loaded(object sender, EventArgs e)
    {
        CustomItemBorder_BindingContextChanged(sender, e);

        if ((sender as CustomItemBorder)?.BindingContext is ILearningRelated vm)
        {
            vm.InternalInitInProgress = false;
        }
    }

    /// <summary>
    /// A user's tick sets the item's children to the same state and recomputes its parent; changes
    /// made by the binding or by a running cascade are left alone.
    /// </summary>
    private void ItemCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        if ((sender as CheckBox)?.BindingContext is not ILearningRelated vm)
            return;

        if (vm.InternalInitInProgress || vm.InternalParentEnableInProgress || vm.InternalChildrenEnableInProgress)
            return;

        vm.EnsureChildTree(e.Value);
        vm.EnsureParentTree();
    }

    private async void Back_Tapped(object sender, TappedEventArgs e)
    {
        await Shell.Current.Navigation.PopAsync();
    }

    /// <summary>
    /// For an assignment the enabled slides become the assignment's slides; otherwise the items
    /// whose state changed are sent to the server.
    /// </summary>
    private async void SaveClicked(object sender, EventArgs e)
    {
        if (contentControlMode != ContentControlModes.AddFromApp)
        {
            ViewModel.LearningSlideIds = GetLearningSlidesFromContentStructure(GetCurrentContentStructure())
                .Where(s => s.IsEnabled).Select(s => s.Id).ToList();
            OnContentAdded?.Invoke(this, EventArgs.Empty);
            await Shell.Current.Navigation.PopAsync();
            return;
        }

        var changes = changeTracker.ToDictionary(level => level.Key,
            level => level.Value.Where(r => r.Value.IsEnabledOriginal != r.Value.IsEnabledCurrent)
                                .ToDictionary(r => r.Key, r => r.Value.IsEnabledCurrent));

        FreezeUI();
        var response = await StaticReferences.HttpCommsObject.PostEntity(changes, LearningHomePage.controllerEndpointPreFix + $"/{LearningController.RouteUpdateContentStatus}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
        UnFreezeUI();

        if (response.IsSuccessStatusCode)
        {
            saveCount++;
            // What was saved becomes the new original state.
            foreach (var record in changeTracker.Values.SelectMany(level => level.Values))
            {
                record.IsEnabledOriginal = record.IsEnabledCurrent;
            }
            OnContentAdded?.Invoke(this, EventArgs.Empty);
            await Shell.Current.DisplayAlert("Saved", "Content settings saved.", "Ok");
        }
        else
        {
            await Shell.Current.DisplayAlert("Save Failed", "Content settings could not be saved.\nPlease try again.", "Ok");
        }
    }
}
