/*
 * A grade list item that adds linked subject ids, a monthly fee and the grade's
 * letter-to-percentage thresholds as GradeMap entries, and can announce those thresholds as one
 * mapping string.
 */
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
   public class GradeDTO : ListItemDTO
   {
        public List<int> SubjectIds { get; set; }

        private List<GradeMap> _GradeMaps;
        public List<GradeMap> GradeMaps
        {
            get
            {
                return _GradeMaps;
            }
            set
            {
                _GradeMaps = value;
                OnPropertyChanged("GradeMaps");
            }
        }

        private double? _MonthlyFee;
        public double? MonthlyFee
        {
            get
            {
                return _MonthlyFee;
            }
            set
            {
                _MonthlyFee = value;
                OnPropertyChanged("MonthlyFee");
            }
        }

        public event EventHandler GradeMapUpdated;

        public void RaiseGradeMapUpdatedEvent()
        {
            if(GradeMapUpdated != null)
            {
                // Subscribers receive the SetGradeMapping string as the sender, with null event
                // args. That string is null when GradeMaps is null or empty.
                GradeMapUpdated(GradeMap.SetGradeMapping(GradeMaps), null);
            }
        }
   }
}
