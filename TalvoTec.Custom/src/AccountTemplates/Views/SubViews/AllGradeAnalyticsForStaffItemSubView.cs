/*
 * Reuses the staff analytics item view for a grade-level row. A tap fetches the grade from the
 * server by GradeId and, if one comes back, loads student performance for that grade and the
 * item's school term through AdministratorHomePage.
 */
using TalvoTec.Custom.ViewModels.Analytics;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using TalvoTec.Custom.Pages.Home;

namespace TalvoTec.Custom.AccountTemplates.Views.SubViews;

public class AllGradeAnalyticsForStaffItemSubView : StudentAnalyticsForStaffItemSubView
{
    public AllGradeAnalyticsForStaffItemSubView()
    {
    }

    protected override async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Assumes the tapped sender is a CustomItemBorder carrying a
        // StudentAnalyticsForStaffItemViewModel.
        var vm = (sender as CustomItemBorder).AttachedViewModel as StudentAnalyticsForStaffItemViewModel;

        this.mainActivityIndicator.IsRunning = true;
        // The request is authorised with the stored main account's JWT.
        var gradeInfoResult = await StaticReferences.HttpCommsObject.GetEntity<ModelsSharedProject.DataModels.DTOs.AppDTOs.GradeDTO>("Analytics/GetGradeInfo/" + vm.GradeId, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

        // When no grade comes back, nothing is loaded, but the indicator is still stopped below.
        if (gradeInfoResult.Object != null)
        {
            // we got the target grade
            var targetGrade = gradeInfoResult.Object;

            await AdministratorHomePage.GetStudentsPerformanceForTargetGrade(vm.SchoolTerm, targetGrade);
        }

        this.mainActivityIndicator.IsRunning = false;
    }
}
