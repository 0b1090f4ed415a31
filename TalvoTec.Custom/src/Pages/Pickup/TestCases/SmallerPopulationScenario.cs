/*
 * Shrinks the default pickup simulation to one branch of 5 grades with 5 students each, 25
 * students in all, run for at most 120 seconds.
 */
namespace TalvoTec.Custom.Pages.Pickup.TestCases
{
    public class SmallerPopulationScenario : TypicalPickupScenario
    {
        public SmallerPopulationScenario() : base()
        {
            NumBranches = 1;
            NumGradesPerBranch = 5;
            NumStudentsPerGrade = 5;
            TestCaseTime = 120000; //Simulation time, 120 seconds
        }
    }
}
