/*
 * Carries one branch's fees per grade: each tuple pairs a string for the grade with an optional
 * fee amount, which may be null.
 */
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.FeeProcessing
{
    public class FeeSetterDto
    {
        private int _BranchId;
        public int BranchId
        {
            get { return _BranchId; }
            set
            {
                _BranchId = value;
            }
        }

        public List<Tuple<string, double?>> GradeFeeList { get; set; }
    }
}
