namespace ModelsSharedProject.Utilities.DataImport.Models
{
    /// <summary>
    /// The fields of one staff member as a branch's staff listing gives them.
    /// </summary>
    public class StaffImportHelper
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
    }
}
