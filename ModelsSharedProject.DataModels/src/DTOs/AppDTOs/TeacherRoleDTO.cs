/*
 * A teacher role with an optional id, a name and a presence flag.
 */
using System;

namespace ModelsSharedProject.DataModels.DTOs.AppDTOs
{
    public class TeacherRoleDTO
    {
        public int? TeacherRoleId { get; set; }
        public String Name { get; set; }
        public bool? IsPresent { get; set; }
    }
}
