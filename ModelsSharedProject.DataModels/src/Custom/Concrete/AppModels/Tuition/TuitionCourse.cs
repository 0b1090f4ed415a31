/*
 * Pairs a tutor with their sessions as a course. Also defines a session request that lists a
 * tutor's name, subject, rating and offered time slots for display.
 */
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition
{
    public class TuitionCourse : DataBaseModel
    {
        public int? TutorId { get; set; }
        public virtual Tutor? Tutor { get; set; }

        public virtual ICollection<TuitionSession>? TuitionSessions { get; set; }
    }

    public class TuitionSessionRequest : DataBaseModel
    {
        public string? TutorName { get; set; }
        public string? Subject { get; set; }
        public double Rating { get; set; }
        public string? RatingDisplay => $"⭐ {Rating:F1}";
        public List<TuitionSlot>? TimeSlots { get; set; }
    }
}
