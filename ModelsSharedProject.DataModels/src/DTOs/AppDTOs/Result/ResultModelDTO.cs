/*
 * Common base for result DTOs. It adds a publish state, a school term, a list of result categories
 * with a selected category id, and a target month to BaseInfoViewModel. Each setter calls
 * OnPropertyChanged with its own name on every assignment, whether or not the value changed.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Result
{
    public class ResultModelDTO : BaseInfoViewModel
    {
        private bool _IsHidden;

        private SchoolTermNumber _SchoolTerm;

        private List<ResultCategoryDto> _ResultCategories;

        private int? _CurrentResultCategoryId;

        private DateTime? _TargetMonth;

        public bool IsHidden
        {
            get
            {
                return _IsHidden;
            }
            set
            {
                _IsHidden = value;
                OnPropertyChanged(nameof(IsHidden));
                // VisibilityStatus has no setter and is computed from IsHidden, so it must be
                // announced here, or bound text would keep showing the old state.
                OnPropertyChanged(nameof(VisibilityStatus));

            }
        }

        public string VisibilityStatus
        {
            get
            {
                // There are only two states: true shows "Hidden" and false shows "Published".
                return IsHidden ? "Hidden" : "Published";
            }
        }

        public SchoolTermNumber SchoolTerm
        {
            get
            {
                return _SchoolTerm;
            }
            set
            {
                _SchoolTerm = value;
                OnPropertyChanged(nameof(SchoolTerm));
            }
        }

        public List<ResultCategoryDto> ResultCategories
        {
            get { return _ResultCategories; }
            set
            {
                _ResultCategories = value;
                OnPropertyChanged(nameof(ResultCategories));
            }
        }

        /// <summary>
        /// Nothing here checks that this id appears in ResultCategories; the two are set
        /// independently.
        /// </summary>
        public int? CurrentResultCategoryId
        {
            get { return _CurrentResultCategoryId; }
            set
            {
                _CurrentResultCategoryId = value;
                OnPropertyChanged(nameof(CurrentResultCategoryId));
            }
        }

        public DateTime? TargetMonth
        {
            get
            {
                return _TargetMonth;
            }
            set
            {
                _TargetMonth = value;
                OnPropertyChanged(nameof(TargetMonth));
            }
        }
    }
}
