/*
 * Shows either lost or found items, chosen by the view model's LostAndFoundItemType, and builds a
 * LostAndFoundModelViewPage for a selected or new item. Both requests include the current role in
 * the route and use the main account's JWT token. Null is returned when the response has no
 * object.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.ModelViews;
using TalvoTec.Custom.ViewModels;
using TalvoTec.Custom.ViewModels.FeeVoucher;
using TalvoTec.Custom.ViewModels.LostAndFound;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.SchoolFee;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Application;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound;

namespace TalvoTec.Custom.Pages.Registration
{
    public class LostAndFoundRegistrationAndInfoPage : ModelViewHostPage
    {
        /// <summary>
        /// Reads MVHVM as LostAndFoundRegistrationViewModel on every access.
        /// </summary>
        LostAndFoundRegistrationViewModel viewModel => MVHVM as LostAndFoundRegistrationViewModel;
        public LostAndFoundRegistrationAndInfoPage(ModelViewHostViewModel mvhvm) : base(mvhvm)
        {
            Title = "Lost and Found";
            // Any item type other than Lost is labelled Found Items.
            if (viewModel.LostAndFoundItemType == LostAndFoundItemType.Lost)
            {
                mainTitleLabel.Text = "Lost Items";
            }
            else
            {
                mainTitleLabel.Text = "Found Items";
            }         
            mainCustomListView.ListTitle = "";
            mainAddModelLabel.Text = "add New Item";
            mainCustomListView.SelectionMode = Microsoft.Maui.Controls.SelectionMode.Single;
        }
        protected override async Task<ModelViewPage> GetSelectedModelViewPage(object model)
        {
            LostAndFoundItemDTO lostAndFoundItemDTO = model as LostAndFoundItemDTO;
            // Route is LostAndFounds/GetLostAndFoundDetail/{ModelId}/{CurrentRole}.
            var response = await StaticReferences.HttpCommsObject.GetEntity<LostAndFoundDetailDTO>("LostAndFounds/GetLostAndFoundDetail/" + lostAndFoundItemDTO.ModelId + "/" + StaticReferences.CurrentRole, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {
                // The returned ImageUrl is joined to RemoteServerUrl with a slash, e.g.
                // images/a.jpg becomes {RemoteServerUrl}/images/a.jpg.
                response.Object.ImageUrl = StaticReferences.RemoteServerUrl + "/" + response.Object.ImageUrl;                
                return new LostAndFoundModelViewPage(response.Object,false);
            }
            return null;
        }

        protected override async Task<ModelViewPage> GetNewModelViewPage()
        {
            // The item type is turned into an index for the form route, which becomes
            // LostAndFounds/GetNewLostAndFoundForm/{role}/{index}.
            var index = viewModel.LostAndFoundItemType.GetIndexFromItemType();
            var response = await StaticReferences.HttpCommsObject.GetEntity<LostAndFoundDetailDTO>("LostAndFounds/GetNewLostAndFoundForm/" + StaticReferences.CurrentRole + "/" + index, StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            if (response.Object != null)
            {                
                // Reporter role and item type are set on the client after the fetch, overwriting
                // what the form returned, so the new item matches the role and the list being
                // viewed.
                response.Object.ReporterRole = StaticReferences.CurrentRole;
                response.Object.ItemType = viewModel.LostAndFoundItemType;
                return new LostAndFoundModelViewPage(response.Object,false);
            }
            return null;
        }        
    }
}
