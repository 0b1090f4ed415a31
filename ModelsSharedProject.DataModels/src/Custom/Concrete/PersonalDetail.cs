using ModelsSharedProject.DataModels.Custom.Abstract;

namespace ModelsSharedProject.DataModels.Custom.Concrete
{
    /// <summary>
    /// The personal details of a user or student.
    /// </summary>
    public class PersonalDetail : DataBaseModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ContactNumber { get; set; }
        public string EmailAddress { get; set; }

        /// <summary>
        /// The first and last name with one space between, leaving out a missing part.
        /// </summary>
        public string FullName => string.Join(" ", new[] { FirstName, LastName }).Trim();
    }
}
