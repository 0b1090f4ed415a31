/*
 * Plain holder of header values for printing a result: class name, optional student id, session,
 * term, and three totals kept as preformatted strings.
 */
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs.Result
{
    public class PrintingHelperDto 
    {
        public string ClassName { get; set; }

        public int? StudentId { get; set; }

        public string Session { get; set; }

        public string TermNumber { get; set; }

        public string TermMarksTotal { get; set; }

        public string ExamMarksTotal { get; set; }

        public string OverallTotal { get; set; }
    }
}
