/*
 * Fetches the existing class tests for one branch, grade, subject, school term and current role.
 * It puts them, newest first, into the host's model collection as animatable list items. The
 * request path is built from the properties, so they must be set before
 * GetCollectionDataFromServer runs. A null response object returns false and leaves the collection
 * untouched.
 */
using ModelsSharedProject.DataModels.ViewModels;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.Custom.Helpers;
using System.Net.Http.Headers;
using System.Web;

namespace TalvoTec.Custom.ViewModels.ClassTest
{
    public class ClassTestRegistrationViewModel : ModelViewHostViewModel
    {
        public int BranchId { get; set; }

        public int SubjectId { get; set; }
        public int GradeId { get; set; }

        public string GradeName { get; set; }
        public string SubjectName { get; set; }
        public SchoolTermNumber? SchoolTerm {  get; set; }

        private int _historyRequired = ModelsSharedProject.AppConfig.FetchHistoryInDays;

        protected override async Task<bool> GetCollectionDataFromServer()
        {
            // SchoolTerm is nullable, and when it holds no value its ToString gives an empty path
            // segment.
            var r = await StaticReferences.HttpCommsObject.GetEntity<List<ClassTestItemDTO>>($"ClassTests/GetExistingClassTests/{BranchId.ToString()}/{GradeId}/" +
            $"{SubjectId}/{SchoolTerm.ToString()}/" +
            $"{StaticReferences.CurrentRole}",
            StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if (r.Object != null)
            {
                // Sorted ascending by DateTime and then reversed, so a test on day 5 lands before
                // one on day 2.
                List<ListInfoAppViewModel> la = r.Object.OrderBy(x => x.DateTime).Reverse()
                    .Select(la => {
                        ClassTestItemViewModel s = new ClassTestItemViewModel(la);

                        return new ListInfoAppViewModel() { Model = s, ModelId = s.ModelId , IsAnimatableModel = true};
                    }).ToList();

                ModelsSharedProject.DataModels.Custom.Helpers.AppHelper.RefreshCollection(ModelsCollection, la, true, 0);


                // Reached only when the server returned a list. The final result then comes from
                // the base implementation.
                return await base.GetCollectionDataFromServer();
            }

            return false;
        }
    }
}
