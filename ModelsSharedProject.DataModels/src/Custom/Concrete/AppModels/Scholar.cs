/*
 * Scholar is a persisted record whose only own member is its collection of tuition sessions.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public class Scholar : DataBaseModel
    {
        public virtual ICollection<TuitionSession> TuitionSessions { get; set; }
    }
}
