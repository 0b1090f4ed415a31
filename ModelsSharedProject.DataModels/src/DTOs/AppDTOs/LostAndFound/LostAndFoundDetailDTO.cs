/*
 * Holds a lost and found entry for viewing or editing, with its reporter, item details, location
 * references and pick lists of students, claimants and branches. Two computed flags decide whether
 * the student and grade names are shown. Day, Month and Year are recomputed from DateTime on each
 * read using the current culture.
 */
using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Enums;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;


namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.LostAndFound
{
    public class LostAndFoundDetailDTO : UploadsContainingDTO
    {
        public int ModelId { get; set; }
        public bool IsNewModel { get; set; }
        /// <summary>
        /// True when a student is set directly or exactly one student is claiming the item. With
        /// StudentId null and a null ClaimingStudents, the comparison null == 1 is false. With two
        /// claimants the result is also false, since no single name applies.
        /// </summary>
        public bool IsStudentNameVisible
        {
            get
            {
                return StudentId != null || ClaimingStudents?.Count == 1;
            }
        }

        /// <summary>
        /// Follows the same rule as the student-name flag, but tests GradeId, so a set grade alone
        /// is enough to show the grade name.
        /// </summary>
        public bool IsGradeNameVisible
        {
            get
            {
                return GradeId != null || ClaimingStudents?.Count == 1;
            }
        }

        public string ReporterRole { get; set; }
        public DateTime DateTime { get; set; }
        public string Day
        {
            get
            {
                return DateTime.ToString("dd");
            }
        }

        public string Month
        {
            get
            {
                return DateTime.ToString("MMM");
            }
        }

        public string Year
        {
            get
            {
                return DateTime.ToString("yyyy");
            }
        }

        public string Title { get; set; }
        public string Details { get; set; }
        public string StudentName { get; set; }
        public string GradeName { get; set; }
        public string BranchName { get; set; }
        public string FamilyId { get; set; }
        public int? StudentId { get; set; }
        public int? GradeId { get; set; }
        public int? BranchId { get; set; }
        public int? RoleId { get; set; }
        public string ImageUrl { get; set; }
        public LostAndFoundStatus Status { get; set; }
        public LostAndFoundItemType ItemType { get; set; }

        /// <summary>
        /// None of these lists are created here, so each is null until assigned.
        /// </summary>
        public List<StudentInfoDTO> Students { get; set; }
        public List<StudentInfoDTO> ClaimingStudents { get; set; }
        public List<StaffInfoForBranchDTO> Branches { get; set; }
    }

}
