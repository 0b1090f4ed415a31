/*
 * Abstract base for every result entity. It adds a timestamp, a school term, a hidden flag and a
 * grade mapping kept as one string. GetGradeMaps and SetGradeMapping convert between that string
 * and GradeMap lists through GradeMap's static helpers, and the property setter raises change
 * notification.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results
{
    public abstract class ResultModel : DataBaseModel
    {
        public abstract object GetStudentResult(int studentId);

        public DateTime DateTime { get; set; }

        public SchoolTermNumber SchoolTerm { get; set; }

        private string? _GradeMapping;
        /// <summary>
        /// The setter raises OnPropertyChanged on every assignment, even when the value is
        /// unchanged, so SetGradeMapping always notifies.
        /// </summary>
        public string? GradeMapping { get => _GradeMapping; set { _GradeMapping = value; OnPropertyChanged("GradeMapping"); } }

        public bool IsHidden { get; set; }

        public List<GradeMap> GetGradeMaps()
        {
            // Parses the stored string on each call, with no caching, so changes to the returned
            // list only persist once passed back to SetGradeMapping.
            return GradeMap.GetGradeMaps(GradeMapping);
        }

        public void SetGradeMapping(List<GradeMap> gradeMaps)
        {
            GradeMapping = GradeMap.SetGradeMapping(gradeMaps);
        }
    }
}
