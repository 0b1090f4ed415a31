using ClientLibrariesNET;
using ModelsSharedProject;
using System.Collections.Specialized;

namespace TalvoTec.Custom.Pages.Pickup.TestCases
{
    /// <summary>
    /// One simulated teacher for one grade. It sends queued students to the gate one at a time.
    /// </summary>
    public class PickupSimulationTeacherData : PickupSimulationData
    {
        string GradeName;
        int disbursing;
        /// <summary>
        /// A 5000 ms wait per student, which is 12 per minute.
        /// </summary>
        protected override int ProcessingTimePerStudent { get; set; } = 5000;

        public PickupSimulationTeacherData(string gradeName, CancellationTokenSource tokenSource, TypicalPickupScenario pickupScenario) : base(tokenSource, pickupScenario)
        {
            GradeName = gradeName;
        }
        public override void StartMainWork()
        {
            base.StartMainWork();

            //Delegate to be called when students "Arrive"
            MainHub.RegisterGenericListener(GradeName, ProcessGuardiansMessage);

            // Blocks the thread running this task until the group join completes.
            MainHub.AddUserToGroup(GradeName).Wait();
        }

        /// <summary>
        /// A repeat arrival for a queued name is dropped.
        /// </summary>
        async void ProcessGuardiansMessage(string studentName)
        {
            //Only simulate a single input, because we are lazy and there isn't any processing delay from arrival to display, either way the arrival is simulated, not the displaying event
            if (!StudentList.Contains(studentName))
            {
                StudentList.Add(studentName);
            }
        }

        protected override void StudentList_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if(e.Action == NotifyCollectionChangedAction.Add)
            {
                //Teacher simulation will start processing new students as soon as they come available
                if (Interlocked.CompareExchange(ref disbursing, 1, 0) == 0)
                {
                    StartDisbursement();
                }
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                //If there is no one else in the queue because the teacher quickly disbursed, and we have arrived at the max number for the default scenario then we exit.
                if (StudentList.Count == 0 && totalStudentsDisbursed >= PickupScenario.NumStudentsPerGrade)
                {
                    FinishTask();
                }
            }
        }

        protected override async Task StartDisbursement()
        {
            do
            {
                //By now one of the student tasks might have started
                while (StudentList.Count != 0)
                {
                    //Each iteration takes 5 seconds, so the sending rate is 12 students per minute, while the parents simulate arriving at 30 students per minute
                    await SendNextStudentToGate();
                }
                Interlocked.Exchange(ref disbursing, 0);
            }
            while (StudentList.Count != 0 && Interlocked.CompareExchange(ref disbursing, 1, 0) == 0);
        }

        async Task SendNextStudentToGate()
        {
            // The head stays in the list during the delay and the send, so a repeat arrival for it
            // is still dropped.
            string ParentListener = StudentList[0];

            //Time to get ready. It has a cumulative effect over the whole program as the events are interdependent
            await Task.Delay(ProcessingTimePerStudent);

            //Wakes up the parents and says they can go, so not necessarily a message to the students but a message to the parent listener (The students have one per person)
            try
            {
                await MainHub.SendMessageToGenericListener(GradeName, ParentListener, AppConfig.TeacherConfirmationForStudentPickup, "Teacher", "SendSecureMessageToAllClientsInTargetGroupForGenericListener");
            }
            catch (Exception)
            {
                // The head stays queued and is sent again on the next pass.
                return;
            }

            // Incremented before RemoveAt, so the Remove handler sees the updated count.
            totalStudentsDisbursed++;

            StudentList.RemoveAt(0);
        }
    }
}
