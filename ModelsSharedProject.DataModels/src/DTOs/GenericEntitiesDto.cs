/*
 * Wraps a list of entities of any type together with the inherited HTTP status code.
 */
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class GenericEntitiesDto<T> : BaseDto
    {
        public List<T> Objects { get; set; }
    }
}
