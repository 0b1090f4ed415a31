/*
 * Defines a tutor with the courses they run, and a fuller tutor profile that can link to one. Both
 * expose their rating and availability as ready-made display text.
 */
using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition
{
    public class Tutor : DataBaseModel
    {
        public string Name { get; set; }
        public string Subjects { get; set; } // e.g., "Math, Additional Math"
        public double Rating { get; set; }
        public string ImageUrl { get; set; }
        public bool IsAvailable { get; set; }

        public string? AvailabilityDisplay =>
        IsAvailable ? "🟢 Available" : "🔴 Fully Booked";

        /// <summary>
        /// F1 rounds to one decimal, so 4.56 shows as "⭐ 4.6".
        /// </summary>
        public string? RatingDisplay => $"⭐ {Rating:F1}";

        public virtual ICollection<TuitionCourse>? TuitionCourses { get; set; }
    }

    public class TutorProfile : DataBaseModel
    {
        public string? Name { get; set; }
        public string? Subjects { get; set; } // e.g., "Math, Additional Math"
        public double Rating { get; set; }
        public bool IsAvailable { get; set; }

        public string? Degree { get; set; }               // Bachelor's, Master's, etc.
        public string? FieldOfStudy { get; set; }         // Subject
        public string? AlmaMater { get; set; }            // University

        public string? Bio { get; set; }                  // Personalized + generic
        public string? ImageUrl { get; set; }

        // For frontend
        public string RatingDisplay => $"⭐ {Rating:F1}";
        public string AvailabilityDisplay => IsAvailable ? "🟢 Available" : "🔴 Fully Booked";

        /// <summary>
        /// Null parts become empty text, so Degree "Master's" with FieldOfStudy "Physics" and no
        /// AlmaMater gives "Master's in Physics from ".
        /// </summary>
        public string? FullQualification => $"{Degree} in {FieldOfStudy} from {AlmaMater}";
        /// <summary>
        /// Adds the qualification as a sentence after Bio. A null Bio simply drops out.
        /// </summary>
        public string? BioWithDegree => Bio + " They hold a " + FullQualification + ".";

        public int? TutorId { get; set; }
        public virtual Tutor? Tutor { get; set;  }
    }
}
