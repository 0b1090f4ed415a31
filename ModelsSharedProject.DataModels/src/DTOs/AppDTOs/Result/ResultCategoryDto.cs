/*
 * Id and name pair; ResultModelDTO keeps a list of these.
 */
namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Result
{
    public class ResultCategoryDto
    {
        public int ModelId { get; set; }

        public string Name { get; set; }
    }
}
