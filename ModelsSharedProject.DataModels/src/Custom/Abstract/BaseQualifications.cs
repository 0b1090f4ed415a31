/*
 * Merges the shared default entry with a subclass's own qualifications into one array, which is
 * built once at construction and returned by GetQualifications.
 */
using System;
using System.Collections.Generic;

namespace ModelsSharedProject.DataModels.Custom.Abstract
{
    public abstract class BaseQualifications
    {
        public static string[] DefaultQulifications = new string[] { "None" };
        public abstract string[] SpecificQualifications { get; set; }
        public abstract string[] Qualifications { get; set; }
        public BaseQualifications()
        {
            // Runs before the subclass constructor body, so SpecificQualifications must already
            // return an array; {"A","B"} yields {"None","A","B"}.
            this.Qualifications = new string[DefaultQulifications.Length+SpecificQualifications.Length];
            DefaultQulifications.CopyTo(Qualifications, 0);
            SpecificQualifications.CopyTo(Qualifications, DefaultQulifications.Length);
        }
        public string[] GetQualifications()
        {
            return Qualifications;
        }
    }
}
