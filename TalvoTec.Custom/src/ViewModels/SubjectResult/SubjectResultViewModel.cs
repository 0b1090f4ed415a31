/*
 * Handles one subject result record: the endpoints used for it, binding its detail to the editable
 * and read-only views, and delete and update calls. Before an update, it checks the record and
 * builds a post DTO from it. ModelPK and JWT are filled in just before each server call.
 */
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.Pages.SubViews.SubjectResults;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;
using Newtonsoft.Json;
using System.Globalization;

namespace TalvoTec.Custom.ViewModels.SubjectResult
{
	public class SubjectResultViewModel : ModelViewViewModel
    {
        public override string EndPointGet { get; set; } = "SubjectResults/GetExistingSubjectResults/";
        public override string EndPointPost { get; set; } = "SubjectResults/PostNewSubjectResult/";
        public override string EndPointPut { get; set; } = "SubjectResults/UpdateSubjectResult/";
        public override string EndPointDelete { get; set; } = "SubjectResults/DeleteSubjectResult/";
        public SubjectResultDetailDTO SubjectResultDetailViewModel { get; set; }

        /// <summary>
        /// Returns null unless Model holds a SubjectResultPostDTO, which UpdateRemoteModel sets
        /// before it sends.
        /// </summary>
        public SubjectResultPostDTO SubjectResultItemDetailPostDTO { get { return Model as SubjectResultPostDTO; } }

        private View _rootView;

        public override View RootView
        {
            get { return _rootView; }
            set
            {
                _rootView = value;
            }
        }

        private SubjectResultView SubjectResultView
        {
            get
            {
                return RootView as SubjectResultView;
            }
        }



        public override View RootViewReadOnly { get; set; }
        public override object Model { get; set; }
        public override string ModelPK { get; set; }
        public override string JWT { get; set; }

        public override async Task<bool> DeleteRemoteModel()
        {
            // Returns true whatever DeleteModelFromServer produces, because its awaited result is
            // not used.
            ModelPK = SubjectResultDetailViewModel.ModelId.ToString();
            JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
            await DeleteModelFromServer(DisplayHelper);
            return true;
        }

        public override async Task<object> UpdateLocalModel()
        {
            // The editable view is always bound. The read-only view is bound only when ModelId is
            // nonzero, that is, for a record that already exists.
            RootView.BindingContext = SubjectResultDetailViewModel;
            if (SubjectResultDetailViewModel.ModelId != 0)
            {
                RootViewReadOnly.BindingContext = SubjectResultDetailViewModel;
            }
            return SubjectResultDetailViewModel;
        }

        public override async Task<bool> UpdateRemoteModel()
		{
			// Each check shows an alert and returns false before Model is built, so nothing is
			// sent. A manual assessment subject must first have its class test graded as
			// Completed.
			if(SubjectResultDetailViewModel.IsManualAssessmentSubject && SubjectResultDetailViewModel.ManualAssessmentClassTestDTO.Status != StudentClassTestGradingStatus.Completed)
			{
				await Shell.Current.DisplayAlert("Manual Assessment Needed", "Please mark the student results manually, before submitting the subject result.", "Ok");
				return false;
			}

			if(SubjectResultDetailViewModel.ClassTestResultGroupDTOs == null || SubjectResultDetailViewModel.ClassTestResultGroupDTOs.Count == 0)
			{
				await Shell.Current.DisplayAlert("Test Groups Needed", "Please create at least one group consisting of at least one test or exam before saving.", "Ok");
				return false;
			}

			// Serialising the detail and reading it back as a post DTO copies the matching
			// properties into a new object. The date is then sent as a string in the configured
			// format, using the invariant culture.
			Model = JsonConvert.DeserializeObject<SubjectResultPostDTO>(JsonConvert.SerializeObject(SubjectResultDetailViewModel));
			(Model as SubjectResultPostDTO).DateTimeString = SubjectResultDetailViewModel.DateTime.ToString(AppConfig.DateTimeStringFormat, CultureInfo.InvariantCulture);

            // Class test groups are finalised on the model only when the older subject result view
            // is in use.
            if (!StaticReferences.UseNewSubjectResultView)
			{
                (Model as SubjectResultDetailDTO).FinalizeClassTestGroups();
            }
			
			ModelPK = SubjectResultDetailViewModel.ModelId.ToString();
			JWT = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;
			return await UpdateServerWithModelInfo<SubjectResultPostDTO>(SubjectResultItemDetailPostDTO);
		}

	}
}
