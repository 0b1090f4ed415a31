/*
 * Edits the logged-in user's own record. Model starts as an empty User with new personal, address
 * and family parts and a fresh family ID. UpdateLocalModel replaces it with the server copy, and
 * UpdateRemoteModel sends it back. Both take the key and token from the main account. Delete is
 * not supported.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Helpers;
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Custom.ViewModels
{
  public class UserViewModel : ModelViewViewModel
  {
    public override View RootView { get; set; }
    public override View RootViewReadOnly { get; set; }
    /// <summary>
    /// Post and Delete endpoints have no default, unlike Get and Put below.
    /// </summary>
    public override string EndPointPost { get; set; }
    public override string EndPointDelete { get; set; }
    public override string ModelPK { get; set; }
    public override string JWT { get; set; }

    public override object Model { get; set; } = new User()
    {
      PersonalDetail = new PersonalDetail(),
      Address = new Address(),
      Family = new Family()
      {
        FamilyGuid = Family.NewFamilyID()
      }
    };

    public override async Task<bool> UpdateRemoteModel()
    {
      ModelPK = StaticReferences.DataBase.MainUserInfoAccount.UserTablePK;
      JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

      // The update's result is discarded; this method returns true whenever the calls complete.
      await this.UpdateServerWithModelInfo(Model);

      // Update the active user, because we may have changed roles
      await AuthenticationHelper.UpdateActiveUserRoles();

      return true;
    }

    public override async Task<object> UpdateLocalModel()
    {
      ModelPK = StaticReferences.DataBase.MainUserInfoAccount.UserTablePK;
      JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

      Model = await this.UpdateUIWithLatestServerModelInfo<User>();

      return Model;
    }

    public override async Task<bool> DeleteRemoteModel()
    {
      // The delay only gives the async method something to await; deletion always reports false.
      await Task.Delay(1);

      return false;
    }

    public override string EndPointGet { get; set; } = "Users/GetUser/";

    public override string EndPointPut { get; set; } = "Users/UpdateUser/";
  }
}
