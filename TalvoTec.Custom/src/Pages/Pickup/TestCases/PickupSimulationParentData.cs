using ClientLibrariesNET;
using ModelsSharedProject;
using System.Collections.Specialized;

namespace TalvoTec.Custom.Pages.Pickup.TestCases
{
    /// <summary>
    /// One simulated guardian. In the scenario each instance holds exactly one student.
    /// </summary>
    public class PickupSimulationParentData : PickupSimulationData
    {
        /// <summary>
        /// A 1000 ms wait before each student's call.
        /// </summary>
        protected override int ProcessingTimePerStudent { get; set; } = 1000;

        public PickupSimulationParentData(List<string> students, CancellationTokenSource tokenSource, TypicalPickupScenario pickupScenario) : base(tokenSource, pickupScenario)
        {
            foreach(string student in students)
            {
                StudentList.Add(student);
            }
        }
        public override void StartMainWork()
        {
            base.StartMainWork();

            // Blocks the thread running this task until every call has been sent.
            StartDisbursement().Wait();
        }

        protected override async Task StartDisbursement()
        {
            //There is one list listener for each student. You need to do a call for each student, and a response.
            foreach (string studentNameFull in StudentList)
            {
                //Format => Branch0_Grade0_Student0 => We need student for this, and then I will remodel the message according to what is needed
                //As before
                string studentName = studentNameFull.Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries)[2];
                // For "Branch0_Grade3_Student7", the line above gives "Student7" and this gives
                // "Branch0_Grade3", the same string as the teacher's GradeName. A name needs at
                // least three underscore-separated parts.
                string studentClassName = studentNameFull.Split(new string[] { "_Student" }, StringSplitOptions.RemoveEmptyEntries)[0];


                //Each Student has their own listener =D => and we return accordingly.
                string ParentListener = studentName;

                //The arriving process is staged, just holding the student to act like the simulation took the time to come out of the parking lot and and get to the gate
                await Task.Delay(ProcessingTimePerStudent);

                //Once we reach the gate, we call for our student
                MainHub.RegisterGenericListener(ParentListener, ProcessReplyFromTeacher);
                // The reply listener and the group join both come before the send, so the
                // teacher's reply is not missed.
                await MainHub.AddUserToGroup(studentClassName);


                // Sent to the listener named after the class, which is the one the teacher
                // registered.
                await MainHub.SendMessageToGenericListener(studentClassName, studentClassName, studentName, "Parent", "SendSecureMessageToAllClientsInTargetGroupForGenericListener");
            }
        }

        /// <summary>
        /// Counts any reply on the student's listener. With one student, the first reply ends the
        /// guardian.
        /// </summary>
        async void ProcessReplyFromTeacher(string data)
        {
            totalStudentsDisbursed++;

            //Inform operation is done and disconnect
            if (totalStudentsDisbursed >= StudentList.Count)
            {
                FinishTask();
            }
        }

        protected override void StudentList_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
        }
    }
}
