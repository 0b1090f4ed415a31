using System;

namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// One entry of a record's status history ("Users/RetrieveIndividualModelStatus/..."), shown by
    /// the IndividualModelStatusDataTemplate.
    /// </summary>
    public class IndividualModelStatusDto
    {
        public string Status { get; set; }
        public string Comments { get; set; }
        public DateTime StatusDateTime { get; set; }
        /// <summary>
        /// A colour name or hex value for the entry's background.
        /// </summary>
        public string StatusColor { get; set; }
    }
}
