using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Results;
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Safeguarding;

/// <summary>
/// Does not derive from DataBaseModel, so it declares its own Id.
/// </summary>
public class SafeguardingNote
{
    public int Id { get; set; }
    public string NoteGroupId { get; set; } // Links the original and all edited versions

    // Link to Student - nullable since a note may not be attached to an existing Student.
    public int? StudentId { get; set; } 
    public virtual Student? Student { get; set; }

    /// <summary>
    /// Name and grade are kept as text, so a note can stand without a linked Student.
    /// </summary>
    public string? StudentName { get; set; }
    public string? StudentGrade { get; set; } // Grade separate in UI

    public string? ConcernType { get; set; } // Category
    public string? Urgency { get; set; }    // Urgency
    public string? LoggedBy { get; set; }    // Reporter / Logged By
    public DateTime? Date { get; set; }      // Date
    public string? NextSteps { get; set; }   // Notes / Next Steps
    public string? Status { get; set; }      // Status tracking

    public string? Notes { get; set; }       // General Notes
    public bool IsConfidential { get; set; } // Confidentiality Controls
    public bool IsDSLLevel { get; set; }     // Confidential to DSL Only
    public string? ExternalAgencyInvolved { get; set; } // External Agency Linking

    // CPOMS export fields
    public bool IsExportedToCPOMS { get; set; }
    /// <summary>
    /// The export flag and this date are separate fields. This class does not set one from the
    /// other.
    /// </summary>
    public DateTime? DateExported { get; set; } 

    // Upload
    public virtual ICollection<Upload>? Uploads { get; set; }
}
