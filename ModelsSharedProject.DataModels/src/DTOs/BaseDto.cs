/*
 * Base for reply DTOs, carrying the HTTP status code of the result.
 */
namespace ModelsSharedProject.DataModels.DTOs
{
    public class BaseDto
    {
        public System.Net.HttpStatusCode StatusCode { get; set; }
    }
}
