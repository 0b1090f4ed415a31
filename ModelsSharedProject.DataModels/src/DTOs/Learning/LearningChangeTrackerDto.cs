/*
 * Identifies a learning node by its LearningContentNodeTypes kind and ModelId, along with its
 * current enabled flag.
 */
using ModelsSharedProject.DataModels.Custom.Enums;

namespace ModelsSharedProject.DataModels.DTOs.Learning
{
    public class LearningChangeTrackerDto
    {
        public LearningContentNodeTypes LearningNodeType { get; set; }
        public int ModelId { get; set; }
        public bool IsEnabledCurrent { get; set; }
    }
}
