/*
 * Describes a tuition session and a bookable slot, with read-only properties that turn stored
 * times, flags and counts into display text.
 */
using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;

public class TuitionSession : DataBaseModel
{
    public string Topic { get; set; }
    public DateTime DateTime { get; set; }

    /// <summary>
    /// Checked against the local clock on each read, so the value changes as time passes.
    /// </summary>
    public bool IsUpcoming => DateTime > DateTime.Now;

    public string? DateTimeDisplay => DateTime.ToString("dddd, dd MMM yyyy • hh:mm tt");

    public bool HasRecording { get; set; }
    public bool NotesAvailable { get; set; }

    public string ResourceNote {
        get
        {
            if (!HasRecording && !NotesAvailable)
                return "No resources yet";

            // With only notes available the text is "Resources:  📄 Notes", keeping both separator
            // spaces.
            return "Resources: " +
                   (HasRecording ? "🎥 Recording" : "") + " " +
                   (NotesAvailable ? "📄 Notes" : "");
        }
    }

    public bool IsTutorView { get; set; }
    public string? SessionId { get; set; } // For Zoom/VidChat link

    public int? TuitionCourseId { get; set; }
    public virtual TuitionCourse TuitionCourse { get; set; }

    public virtual ICollection<Scholar>? Scholars { get; set; }

    public void UpdateDisplayProps()
    {

    }
}

public class TuitionSlot : DataBaseModel
{
    public string Label { get; set; } // e.g. "20 Aug, 6PM – 7PM"
    public int Capacity { get; set; } // e.g. 10
    public int Booked { get; set; }   // e.g. 7
    /// <summary>
    /// Capacity 10 with 7 booked gives 3, shown as "(3 slots left)".
    /// </summary>
    public int Remaining => Capacity - Booked;

    public string Display => $"{Label} ({Remaining} slots left)";
}
