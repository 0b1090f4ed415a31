/*
 * Wraps a subject result item for a parent or student view and also records which student the
 * result belongs to.
 */
using TalvoTec.Custom.AccountTemplates.Helpers;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using Newtonsoft.Json;

namespace TalvoTec.Custom.ViewModels.SubjectResult
{
	public class SubjectResultItemForParentViewModel : SubjectResultItemViewModel
	{
        public int StudentId { get; set; }

        public SubjectResultItemForParentViewModel(ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult.SubjectResultItemDTO la, int studentId) : base(la)
        {
            StudentId = studentId;
        }

    }
}
