/*
 * Wraps a single entity of any type together with the inherited HTTP status code.
 */
namespace ModelsSharedProject.DataModels.DTOs
{
    public class GenericEntityDto<T> : BaseDto
    {
        public T Object { get; set; }
    }
}
