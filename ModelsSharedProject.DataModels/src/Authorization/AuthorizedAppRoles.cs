using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace ModelsSharedProject.DataModels
{
    /// <summary>
    /// The role names the app and server use, what kind each is, their display names, and the
    /// random codes handed out with roles and families.
    /// </summary>
    public static class AuthorizedAppRoles
    {
        public const string Parent = "Parent";
        public const string Teacher = "Teacher";
        public const string SchoolAdmin = "SchoolAdmin";
        public const string SchoolCoordinator = "SchoolCoordinator";
        public const string Accountant = "Accountant";
        public const string Auditor = "Auditor";
        public const string Driver = "Driver";

        /// <summary>
        /// The roles that stand for a student (its parent or guardian), as one route segment.
        /// </summary>
        public const string AllStudentRoles = Parent;

        public static readonly Dictionary<string, string> AliasDictionary = new Dictionary<string, string>
        {
            { Parent, "Parent" },
            { Teacher, "Teacher" },
            { SchoolAdmin, "Administrator" },
            { SchoolCoordinator, "Coordinator" },
            { Accountant, "Accountant" },
            { Auditor, "Auditor" },
            { Driver, "Driver" },
        };

        public static bool IsStudentRole(string role) => role == Parent;
        public static bool IsTeacherRole(string role) => role == Teacher;
        public static bool IsAdminRole(string role) => role == SchoolAdmin || role == SchoolCoordinator;
        public static bool IsAccountsRole(string role) => role == Accountant;
        public static bool IsAuditorRole(string role) => role == Auditor;
        public static bool IsStaffRole(string role) => role != null && AliasDictionary.ContainsKey(role) && !IsStudentRole(role);

        /// <summary>
        /// A random string of the given number of digits.
        /// </summary>
        public static string GenerateOTP(int length)
        {
            return string.Concat(Enumerable.Range(0, length).Select(_ => RandomNumberGenerator.GetInt32(10)));
        }

        /// <summary>
        /// A random whole number from rangeMin up to, not including, rangeMax, as text.
        /// </summary>
        public static string GenerateCodeBetweenRange(long rangeMin, long rangeMax)
        {
            return Random.Shared.NextInt64(rangeMin, rangeMax).ToString();
        }
    }
}
