/*
 * Auditor is a staff-member subtype that reports the fixed role name "Auditor" and builds its tags
 * from the school name of each of its active branches.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
    public class Auditor : StaffMember
    {
        public override string GetStaffRole()
        {
            return "Auditor";
        }

        public override List<string> GetTagsList()
        {
            return ActiveBranches.Select(b => b.School.Name).ToList();
        }
    }
}
