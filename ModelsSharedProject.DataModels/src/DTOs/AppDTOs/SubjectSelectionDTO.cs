/*
 * Holds the subject list for a picker and the id of the chosen subject, and derives that subject's
 * class test categories. CurrentSubjectName and CurrentSubjectTestCategories are left out of JSON.
 * Setting CurrentSubjectId or Subjects does not refresh the categories, so a caller has to call
 * UpdateCurrentSubjectTestCategories after changing either one.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class SubjectSelectionDTO : BaseInfoViewModel
    {
        private int? _CurrentSubjectId;
        public int? CurrentSubjectId
        {
            get
            {
                return _CurrentSubjectId;
            }
            set
            {
                _CurrentSubjectId = value;
                OnPropertyChanged("CurrentSubjectId");
            }
        }

        [JsonIgnore]
        public String CurrentSubjectName { get; set; }

        private List<SubjectDTO> _Subjects;
        public List<SubjectDTO> Subjects
        {
            get
            {
                return _Subjects;
            }
            set
            {
                _Subjects = value;
                OnPropertyChanged("Subjects");
            }
        }

        private List<EnumInfo> _CurrentSubjectTestCategories;
        [JsonIgnore]
        public List<EnumInfo> CurrentSubjectTestCategories
        {
            get
            {
                return _CurrentSubjectTestCategories;
            }
            set
            {
                _CurrentSubjectTestCategories = value;
                OnPropertyChanged("CurrentSubjectTestCategories");
            }
        }

        public void UpdateCurrentSubjectTestCategories()
        {
            // With no subject list, no chosen id or no matching subject, the earlier categories
            // are kept rather than cleared. On a match, this property and the subject share one
            // list object.
            if (Subjects != null && CurrentSubjectId != null)
            {
                var matchingSubject = Subjects?.Where(s => s.ModelId == CurrentSubjectId).FirstOrDefault();
                if(matchingSubject != null)
                {
                    CurrentSubjectTestCategories = matchingSubject.ClassTestCategories;
                }
            }
        }

        public EnumInfo UpdateSubjectSelectedClassTestCategory(EnumInfo currentCategoryEnumInfo)
        {
            // Returns the chosen subject's category that equals the given one under EnumInfo's ==
            // operator. Gives null when Subjects, the match or its category list is missing, or
            // when nothing is equal. No state is changed.
            var matchingSubjectCategory = Subjects?.Where(s => s.ModelId == CurrentSubjectId)
                .Select(i => i.ClassTestCategories?.Where(c => c == currentCategoryEnumInfo).FirstOrDefault())
                .FirstOrDefault();

            return matchingSubjectCategory;
        }
    }
}
