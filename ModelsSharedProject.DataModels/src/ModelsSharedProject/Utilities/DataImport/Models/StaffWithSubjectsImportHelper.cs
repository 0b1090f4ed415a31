using System.Collections.Generic;
using System.Threading.Tasks;
using SimpleREST;

namespace ModelsSharedProject.Utilities.DataImport.Models
{
    /// <summary>
    /// One row of a branch's teacher listing: a teacher with one subject in one grade section.
    /// </summary>
    public class StaffWithSubjectsImportHelper : StaffImportHelper
    {
        public int GradeId { get; set; }
        public string GradeName { get; set; }
        public string SectionName { get; set; }
        public int SubjectId { get; set; }
        public string SubjectName { get; set; }

        /// <summary>
        /// Reads the listing at url, a JSON array of these rows.
        /// </summary>
        public static async Task<List<StaffWithSubjectsImportHelper>> FetchAndFormatData(string url)
        {
            return await REST.Get<List<StaffWithSubjectsImportHelper>>(url) ?? new List<StaffWithSubjectsImportHelper>();
        }
    }
}
