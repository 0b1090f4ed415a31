/*
 * Handles a tap on a grade item by fetching that grade's mapping with the user's JWT and showing
 * it in a modal mapping page, with the home page frozen throughout.
 */
using TalvoTec.Custom.Pages.SubPages;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.ViewModels;
using System;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public partial class GradeInspectionItemSubView : ContentView
{
    public GradeInspectionItemSubView()
    {
        InitializeComponent();
    }

    private async void GradeTapped(object sender, TappedEventArgs e)
    {
        StaticReferences.CurrentHomePage.FreezeUI();

        // The grade comes from the tapped grid's attached view model.
        var passedInGrade = (sender as Common.CustomGrid).AttachedListAppViewModel as GradeDTO;

        var response = await StaticReferences.HttpCommsObject.GetEntity<GradeDTO>("Grades/GetGradeMapping/" + passedInGrade.ModelId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        // When no mapping object comes back, nothing opens and the UI is simply unfrozen.
        if (response.Object != null)
        {
            await Shell.Current.Navigation.PushModalAsync(new GradeMappingPage(response.Object, "Grades/SetGradeMapping", false));
        }

        StaticReferences.CurrentHomePage.UnFreezeUI();
    }
}
