using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.ClassTest;
using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.SubjectResult
{
    /// <summary>
    /// A subject result with the class tests it can draw on and the weighted groups made from
    /// them. A manually assessed subject carries one manual-assessment class test instead.
    /// </summary>
    public class SubjectResultDetailDTO : ResultModelDTO
    {
        /// <summary>
        /// EnumKey of the ManualAssessment category, for comparing with EnumInfo.EnumKey.
        /// </summary>
        public static string ManualAssessmentEnumKey => new EnumInfo() { ActualEnum = ClassTestGeneralCategories.ManualAssessment }.EnumKey;

        public bool IsNewModel { get; set; }

        public DateTime DateTime { get; set; }

        private string _SubjectName;
        public string SubjectName
        {
            get => _SubjectName;
            set
            {
                _SubjectName = value;
                OnPropertyChanged(nameof(SubjectName));
            }
        }

        private string _GradeMapping;
        public string GradeMapping
        {
            get => _GradeMapping;
            set
            {
                _GradeMapping = value;
                OnPropertyChanged(nameof(GradeMapping));
            }
        }

        public bool IsManualAssessmentSubject { get; set; }

        /// <summary>
        /// The test holding the marks of a manually assessed subject; null otherwise.
        /// </summary>
        public ClassTestDetailDTO ManualAssessmentClassTestDTO { get; set; }

        /// <summary>
        /// Every class test of the subject that a group can use.
        /// </summary>
        public List<ClassTestDetailDTO> ClassTestDTOs { get; set; }

        public List<ClassTestResultGroupDTO> ClassTestResultGroupDTOs { get; set; }

        private ObservableCollection<ClassTestItemDTO> _CurrentClassTestCollection = new ObservableCollection<ClassTestItemDTO>();
        /// <summary>
        /// Client-only list of the tests not yet put in a group.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<ClassTestItemDTO> CurrentClassTestCollection
        {
            get => _CurrentClassTestCollection;
            set
            {
                _CurrentClassTestCollection = value;
                OnPropertyChanged(nameof(CurrentClassTestCollection));
            }
        }

        /// <summary>
        /// Prepares the groups for the classic view. With no stored group, one group is made per
        /// test category in ClassTestDTOs, manual assessments left out, weighted 1 and holding
        /// every test of its category.
        /// </summary>
        public virtual void InitializeViewModel()
        {
            if (ClassTestResultGroupDTOs != null && ClassTestResultGroupDTOs.Count > 0)
            {
                return;
            }
            ClassTestResultGroupDTOs = (ClassTestDTOs ?? new List<ClassTestDetailDTO>())
                .Where(c => c.ClassTestCategory != null && c.ClassTestCategory.EnumKey != ManualAssessmentEnumKey)
                .GroupBy(c => c.ClassTestCategory.EnumKey)
                .Select(g => new ClassTestResultGroupDTO
                {
                    CategoryKey = g.Key,
                    ClassTestCategory = g.First().ClassTestCategory.EnumDisplayName,
                    Header = g.First().ClassTestCategory.EnumDisplayName + " Group",
                    Weight = 1d,
                    ClassTestIds = g.Select(c => c.ModelId).ToList(),
                    TestCount = g.Count()
                })
                .ToList();
        }

        /// <summary>
        /// Readies the groups for saving and returns 1. The swim-lane view model keeps its groups
        /// ready as they are edited, so it only returns 1.
        /// </summary>
        public virtual int ApplyChanges()
        {
            FinalizeClassTestGroups();
            return 1;
        }

        /// <summary>
        /// Works on what survives JSON, so it reads ClassTestIds, not SelectedClassTests: each
        /// group's TestCount is set from its ids and groups without any id are dropped.
        /// </summary>
        public void FinalizeClassTestGroups()
        {
            if (ClassTestResultGroupDTOs == null)
            {
                return;
            }
            ClassTestResultGroupDTOs.RemoveAll(g => g.ClassTestIds == null || g.ClassTestIds.Count == 0);
            foreach (var group in ClassTestResultGroupDTOs)
            {
                group.TestCount = group.ClassTestIds.Count;
            }
        }
    }
}
