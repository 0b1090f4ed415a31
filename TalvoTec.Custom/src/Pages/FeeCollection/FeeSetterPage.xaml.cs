/*
 * Binds the page to the injected view model and sets up a tab navigation helper from its grade fee
 * rows, to which each CustomEntry adds itself once loaded.
 */
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ViewModels.FeeCollection;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.Pages.FeeCollection;

public partial class FeeSetterPage : ContentPage, ITabbedEntryNavigationPage
{
    public EntryTabbedNavigationHelper EntryTabbedNavigationHelper { get; set; } = new EntryTabbedNavigationHelper();
    private FeeSetterViewModel ViewModel;

    public FeeSetterPage(FeeSetterViewModel vm)
    {
        InitializeComponent();
        BindingContext = vm;
        ViewModel = vm;
        // Must follow the ViewModel assignment, because the helper setup reads
        // ViewModel.GradeFeeSetterList.
        InitializeTabbedNavigationHelper();


    }

    public void CustomEntry_Loaded(object sender, EventArgs e)
    {
        AddEntryToNavigator(sender);
    }

    public void InitializeTabbedNavigationHelper()
    {
        // ToList passes a snapshot, so rows added to GradeFeeSetterList later are not seen by the
        // helper.
        EntryTabbedNavigationHelper.InitializeHelper(ViewModel.GradeFeeSetterList.Cast<BaseInfoViewModel>().ToList());
    }

    public void AddEntryToNavigator(object sender)
    {
        // A sender that is not a CustomEntry reaches the helper as null.
        EntryTabbedNavigationHelper.AddEntryToList(sender as CustomEntry);
    }
}
