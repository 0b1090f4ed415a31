/*
 * Carries what a parent's pickup view needs: the student and grade names and ids, and a location
 * given as latitude and longitude with a pickup radius around it.
 */
using ModelsSharedProject.DataModels.Custom.Concrete;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.SchoolPickup
{
    public class ParentSchoolPickupDTO
    {

        public int? StudentId { get; set; }
        public int? GradeId { get; set; }
        public string StudentFullname { get; set; }
        public string StudentGradeFullname { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double PickupRadius { get; set; }
    }
}
