using ModelsSharedProject.DataModels.DTOs.AppDTOs.Result;

namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// Content sent to the server to be kept as a temporary file, and the answer naming where it
    /// was stored: Data carries the content going out and the file's address coming back.
    /// </summary>
    public class TempLocationDTO
    {
        public string Data { get; set; }
        public string FileExtension { get; set; }
        /// <summary>
        /// School and student details for result templates; null for plain files.
        /// </summary>
        public PrintingHelperDto PrintingHelperDto { get; set; }
    }
}
