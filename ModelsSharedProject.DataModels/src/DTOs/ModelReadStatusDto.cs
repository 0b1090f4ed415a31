/*
 * Pairs a model's integer ID with its name and holds nothing else.
 */
using ModelsSharedProject.DataModels.Interfaces;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class ModelReadStatusDto
    {
        public int                     ModelId      { get; set; }
        public string                  ModelName      { get; set; }
    }
}
