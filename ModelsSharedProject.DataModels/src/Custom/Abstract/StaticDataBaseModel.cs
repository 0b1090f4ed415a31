/*
 * Adds a logical id that InitializeStaticParameters copies from Id once, leaving any value already
 * set alone.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace ModelsSharedProject.DataModels.Custom.Abstract
{
    public abstract class StaticDataBaseModel: DataBaseModel
    {
        public int? LogicalId { get; set; }

        public void InitializeStaticParameters()
        {
            if (!LogicalId.HasValue)
                LogicalId = Id;
        }
    }
}
