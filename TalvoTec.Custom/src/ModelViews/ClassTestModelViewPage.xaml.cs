/*
 * Shows one class test. The constructor records the read-only flag and saves the DTO as a JSON
 * string, then calls Reset. Reset deserializes a new copy of the DTO and builds a
 * ClassTestViewModel with editable and read-only views. It then sets which buttons show: a new
 * test gets an enabled editor without edit or delete, and read-only mode hides edit and delete.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.Pages.SubViews.ClassTests;
using TalvoTec.Custom.ViewModels.ClassTest;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;

namespace TalvoTec.Custom.ModelViews;

public class ClassTestModelViewPage : ModelViewPage
{
    bool IsStaffOnly = false;
    bool IsReadOnly = false;
    public override ViewModels.ModelViewViewModel MVVM { get; set; }

    public ClassTestModelViewPage(ClassTestDetailDTO ClassTestDetailViewModel, bool isReadOnly = false)
    {        
        // This must be set before Reset is called below, because Reset reads IsReadOnly. A derived
        // constructor's base call reaches Reset through this path.
        this.IsReadOnly = isReadOnly;
        this.OriginalViewModel = Newtonsoft.Json.JsonConvert.SerializeObject(ClassTestDetailViewModel, AppConfig.JsonSerializerSettings);        
        IsStaffOnly = StaticReferences.IsCurrentRoleAStaffRole;
        Reset();
    }

    protected override void Reset()
    {
        var deserializedModel = Newtonsoft.Json.JsonConvert.DeserializeObject<ClassTestDetailDTO>(this.OriginalViewModel, AppConfig.JsonSerializerSettings);

        this.Title = "ClassTest Details";

        this.MVVM = new ClassTestViewModel
        {
            ModelPK = deserializedModel.ModelId.ToString(),
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
            DisplayHelper = this,
            HostModelViewPage = this,
            ClassTestDetailViewModel = deserializedModel,
            RootView = new ClassTestView(deserializedModel),
            RootViewReadOnly = new ClassTestViewReadOnly(deserializedModel),
        };

        RegisterRootViewEvents(deserializedModel);
        this.MVVM.RootView.IsEnabled = false;

        if (deserializedModel.IsNewModel)
        {
            this.MVVM.RootView.IsEnabled = true;
            this.HideEditDiscardButton = true;
            this.HideDeleteButton = true;
        }

        // This runs after the new-model check. Read-only mode therefore hides edit and delete
        // whether or not the test is new, while leaving the editor's enabled state as the previous
        // step left it.
        if (this.IsReadOnly)
        {
            this.HideEditDiscardButton = true;
            this.HideDeleteButton = true;
        }
    }
}
