/*
 * Labels the shared model-view host page for administrator registration and turns off list
 * selection, so listed entries are only displayed.
 */
using TalvoTec.Custom.ModelViews;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Threading.Tasks;
using TalvoTec.Custom.ViewModels;

namespace TalvoTec.Custom.Pages.Registration;

public class AdministratorRegistrationPage : ModelViewHostPage
{
    /// <summary>
    /// Typed view of MVHVM; the as cast gives null rather than throwing when the page was built
    /// with another view model type.
    /// </summary>
    private AdministratorRegistrationViewModel AdministratorMVHVM => MVHVM as AdministratorRegistrationViewModel;
    public AdministratorRegistrationPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
    {
        Title = "Administrator Details";

        mainTitleLabel.Text = "Administrator Registration";
        mainAddModelLabel.Text = "Add Information";
        mainCustomListView.ListTitle = "Your Schools";
        mainCustomListView.SelectionMode = SelectionMode.None;
    }
    protected override Task<ModelViewPage> GetSelectedModelViewPage(object? model)
    {
        return null;
    }

    protected override Task<ModelViewPage> GetNewModelViewPage()
    {
        return null;
    }
}
