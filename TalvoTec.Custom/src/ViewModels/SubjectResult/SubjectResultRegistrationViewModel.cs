/*
 * Fetches the subject results for one term, grade, result category and month, turns them into
 * animatable list entries and refreshes the shared collection. It then hands control to the base
 * class's own refresh logic. Entries are ordered newest first. Hidden results are left out when
 * the current role is not a staff role.
 */
using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.Helpers;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.DTOs;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult;
using Newtonsoft.Json;

namespace TalvoTec.Custom.ViewModels.SubjectResult
{
	public class SubjectResultRegistrationViewModel : ModelViewHostViewModel
	{
        public int BranchId { get; set; }
        public int? ResultCategoryId { get; set; }
        public Tuple<int, string> MonthChoice { get; set; }

		private SchoolTermNumber? resultTerm;
		private int _gradeId;
        public int? StudentId { get; set; }

        private int _historyRequired = AppConfig.FetchHistoryInDays;

        public SubjectResultRegistrationViewModel(SchoolTermNumber? term, int branchId, int gradeId, int? studentId, int? resultCategoryId, Tuple<int, string> monthChoice)
        {
            resultTerm = term;
            BranchId = branchId;
            _gradeId = gradeId;
            StudentId = studentId;
            ResultCategoryId = resultCategoryId;
            MonthChoice = monthChoice;
        }

        protected override async Task<bool> GetCollectionDataFromServer()
        {
            // With no month chosen the request sends -1 in place of a month number.
            var monthNumber = MonthChoice == null ? -1 : MonthChoice.Item1; 



            var item = await StaticReferences.HttpCommsObject
            .GetEntity<List<SubjectResultItemDTO>>($"SubjectResults/" +
            $"GetExistingSubjectResultsByResultCategory/{resultTerm}/{_gradeId}/{StaticReferences.CurrentRole}/" +
            $"{ResultCategoryId}/{monthNumber}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);
            // A response with no object returns false, and the existing collection is left
            // unchanged.
            if (item.Object != null)
            {
                bool isStudentRole = !StaticReferences.IsCurrentRoleAStaffRole;

                // Sorting ascending and then reversing gives newest first; for example, results
                // dated 1 May and 3 May are listed as 3 May, then 1 May. Hidden results are
                // removed only for non-staff roles.
                var models = item.Object.OrderBy(x => x.DateTime).Reverse().Where(x=> !isStudentRole || !x.IsHidden).Select(
                    la =>
                {
                    SubjectResultItemViewModel model;
                    if(isStudentRole)
                    {
                        // Non-staff roles need StudentId to be set, because .Value throws when it
                        // is null.
                        model = new SubjectResultItemForParentViewModel(la, StudentId.Value);
                    }
                    else
                    {
                        model = new SubjectResultItemViewModel(la);
                    }

                    return new ListInfoAppViewModel()
                    {
                        Model = model,
                        ModelId = model.ModelId,
                        IsAnimatableModel = true
                    };
                }).ToList();
                // The collection is refreshed before the base call, so the base logic runs against
                // the new items.
                AppHelper.RefreshCollection(ModelsCollection, models);


                return await base.GetCollectionDataFromServer();
            }
            return false;
        }
    }
}
