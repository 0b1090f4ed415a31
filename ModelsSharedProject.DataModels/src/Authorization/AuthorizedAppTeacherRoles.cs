using System.Collections.Generic;

namespace ModelsSharedProject.DataModels
{
    /// <summary>
    /// The teacher roles (TeacherRole.RoleName) a teacher can hold at a grade, with their display
    /// names. Only the roles named here are offered in the app.
    /// </summary>
    public static class AuthorizedAppTeacherRoles
    {
        public const string ClassTeacher = "ClassTeacher";
        public const string SubjectTeacher = "SubjectTeacher";

        public static readonly Dictionary<string, string> AliasDictionary = new Dictionary<string, string>
        {
            { ClassTeacher, "Class Teacher" },
            { SubjectTeacher, "Subject Teacher" },
        };

        public static bool IsTeacherRoleActive(string role) => role != null && AliasDictionary.ContainsKey(role);
    }
}
