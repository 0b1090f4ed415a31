/*
 * Shows the signed-in user's record. Each reset builds a UserViewModel from the stored user key
 * and JWT, wires root view events to an original user, hides delete and disables the editable root
 * view. The constructor serialises the model into OriginalViewModel as a JSON snapshot. Later
 * resets deserialise that snapshot as the original user instead of using the live model.
 */
using TalvoTec.Custom.AccountTemplates.Views.SubViews;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Concrete;
using Newtonsoft.Json;

namespace TalvoTec.Custom.AccountTemplates.Views.Pages;

public class UserModelViewPage : ModelViewPage
{
    public override ModelViewViewModel MVVM { get; set; }
    
    //Setting ViewModel's RootView to Page's Main Layout
    public UserView MainUserView { get; set; } = new UserView();
    
    public UserViewReadOnly MainUserViewReadOnly { get; set; } = new UserViewReadOnly() {Opacity = 1};

    public UserModelViewPage()
    {
        // Reset runs before OriginalViewModel is assigned here, so unless the base class already
        // set it, the first original user is the live model cast to User.
        Reset();
        
        OriginalViewModel =
            JsonConvert.SerializeObject(MVVM.Model, AppConfig.JsonSerializerSettings);
    }

    protected override void Reset()
    {
        Title = "User Information";

        AssignViewModel();

        // A model that is not a User gives null through as. The deserialised path yields a
        // separate copy built from the snapshot.
        User?
            OriginalUser =
                OriginalViewModel == null
                    ? MVVM.Model as User
                    : JsonConvert.DeserializeObject<User>(OriginalViewModel, AppConfig.JsonSerializerSettings);

        RegisterRootViewEvents(OriginalUser);

        HideDeleteButton = true;
        ((VisualElement)MVVM.RootView).IsEnabled = false;
    }

    /// <summary>
    /// Overridable. Reset calls it every time, so each reset replaces MVVM with a new view model
    /// and drops the previous one's state.
    /// </summary>
    protected virtual void AssignViewModel()
    {
        MVVM = new UserViewModel()
               {
                   ModelPK = StaticReferences.DataBase.MainUserInfoAccount.UserTablePK,
                   JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                   DisplayHelper = this,
                   HostModelViewPage = this,
                   RootView = MainUserView,
                   RootViewReadOnly = MainUserViewReadOnly
               };
    }
}
