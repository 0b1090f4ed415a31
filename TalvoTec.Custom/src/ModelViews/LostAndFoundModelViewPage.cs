/*
 * Builds the detail page for one lost-and-found item from a DTO and decides which edit, delete and
 * save controls it shows. The constructor stores the DTO as JSON and then calls Reset. Reset
 * deserializes that JSON into a new DTO, builds the view model with an editable view and a
 * read-only view, and applies the button rules. Because Reset always reads the stored JSON, any
 * later call rebuilds the page from the state captured at construction, not from edits made since.
 */
using TalvoTec.Custom.ViewModels.LostAndFound;

using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;

namespace TalvoTec.Custom.ModelViews
{
    public class LostAndFoundModelViewPage : ModelViewPage
    {


        public override ViewModels.ModelViewViewModel MVVM { get; set; }

        private bool IsStaffOnly = false;




        public LostAndFoundModelViewPage(LostAndFoundDetailDTO LostAndFoundDetailViewModel, bool _IsStaffOnly = false)
        {
            // Serialized with the shared settings so Reset can read it back with the same
            // settings; the page keeps only this JSON, not the caller's object.
            OriginalViewModel = Newtonsoft.Json.JsonConvert.SerializeObject(LostAndFoundDetailViewModel, ModelsSharedProject.AppConfig.JsonSerializerSettings);
            this.IsStaffOnly = _IsStaffOnly;
            this.Reset();
        }

        protected override void Reset()
        {
            var LostAndFoundDetailViewModel = Newtonsoft.Json.JsonConvert.DeserializeObject<LostAndFoundDetailDTO>(OriginalViewModel, ModelsSharedProject.AppConfig.JsonSerializerSettings);

            this.Title = "Item Details";

            // Both root views get the same freshly deserialized DTO that the view model holds.
            this.MVVM = new LostAndFoundViewModel
            {
                ModelPK = LostAndFoundDetailViewModel.ModelId.ToString(),
                JWT = Custom.AccountTemplates.StaticReferences.DataBase.MainUserInfoAccount.JWTToken,
                DisplayHelper = this,
                HostModelViewPage = this,
                LostAndFoundDetailViewModel = LostAndFoundDetailViewModel,
                RootView = new TalvoTec.Custom.Pages.SubViews.LostAndFounds.LostAndFoundView(LostAndFoundDetailViewModel),
                RootViewReadOnly = new TalvoTec.Custom.Pages.SubViews.LostAndFounds.LostAndFoundViewReadOnly(LostAndFoundDetailViewModel, this)
            };

            this.RegisterRootViewEvents(LostAndFoundDetailViewModel);
            this.ShowStatusButton = true;

            // The page opens read-only: save is hidden and the editable view is disabled unless
            // the new-model branch below turns it on.
            this.HideSaveButton = true;
            MVVM.RootView.IsEnabled = false;

            // New items skip every role and status rule: the editable view is enabled, edit and
            // delete are hidden, and the method returns here.
            if (LostAndFoundDetailViewModel.IsNewModel)
            {
                MVVM.RootView.IsEnabled = true;

                HideEditDiscardButton = true;
                HideDeleteButton = true;

                return;
            }

            if (AccountTemplates.StaticReferences.IsCurrentRoleAStaffRole)
            {
                // Staff may edit or delete only items of type LostItem; any other item type hides
                // both buttons.
                if (LostAndFoundDetailViewModel.ItemType == ModelsSharedProject.DataModels.Custom.Enums.LostAndFoundItemType.LostItem)
                {
                    HideEditDiscardButton = false;
                    HideDeleteButton = false;
                }
                else
                {
                    HideEditDiscardButton = true;
                    HideDeleteButton = true;
                }

            }
            else if (AccountTemplates.StaticReferences.IsCurrentRoleAStudentRole)
            {

                // A student keeps edit and delete only when the item's RoleId equals the active
                // model id.
                if (LostAndFoundDetailViewModel.RoleId == AccountTemplates.StaticReferences.ActiveModelId)
                {
                    HideEditDiscardButton = false;
                    HideDeleteButton = false;
                }
                else
                {
                    HideEditDiscardButton = true;
                    HideDeleteButton = true;
                }
            }

            // This runs last, so it overrides the role rules. For example, a staff user viewing a
            // LostItem with status Returned ends with both buttons hidden.
            if (LostAndFoundDetailViewModel.Status == ModelsSharedProject.DataModels.Custom.Enums.LostAndFoundStatus.Returned)
            {
                HideEditDiscardButton = true;
                HideDeleteButton = true;
            }

        }
    }
}
