/*
 * Stores one logged behaviour incident, with its type, severity, reporter, date, action taken,
 * notes and status, an optional link to a Student record, and attached uploads.
 */
using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.BehaviourTracking;

public class BehaviourIncident : DataBaseModel
{
    public string? IncidentGroupId { get; set; }
    /// <summary>
    /// Kept as text beside the nullable StudentId, so an incident can still carry a student's name
    /// and grade when no Student record is linked.
    /// </summary>
    public string? StudentName { get; set; }
    public string? StudentGrade { get; set; }
    public string? Type { get; set; }
    public string? Severity { get; set; }
    public string? LoggedBy { get; set; }
    public DateTime? Date { get; set; }
    public string? ActionTaken { get; set; }
    public string? Notes { get; set; }
    public string? Status { get; set; }

    // Student link
    public int? StudentId { get; set; }
    public virtual Student? Student { get; set; }

    // Uploads
    public virtual ICollection<Upload>? Uploads { get; set; }
}
