using System;
using System.Collections.Generic;
using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// A notification sent to the app's users: its summary and detail texts, the roles, grades and
    /// branch it targets, and the record it is about.
    /// </summary>
    public class AppNotification : DataBaseModel
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Description { get; set; }
        public string DetailTitle { get; set; }
        public string DetailDescription { get; set; }
        public string DetailImageUrl { get; set; }

        /// <summary>
        /// One of the AppNotificationType values.
        /// </summary>
        public string AppNotificationType { get; set; }
        public string TargetRoles { get; set; }
        public string GradeIds { get; set; }
        public int? BranchId { get; set; }
        public int? ModelId { get; set; }
        public DateTime DateTime { get; set; }
        public virtual ICollection<Upload> Uploads { get; set; }
    }
}
