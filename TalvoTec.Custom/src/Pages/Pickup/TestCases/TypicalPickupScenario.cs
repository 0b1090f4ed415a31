namespace TalvoTec.Custom.Pages.Pickup.TestCases
{
    /// <summary>
    /// Default: 1 branch × 48 grades × 25 students = 1200 guardians.
    /// </summary>
    public class TypicalPickupScenario
    {
        //Default Test case
        public int NumBranches { get; set; } = 1;
        public int NumGradesPerBranch { get; set; } = 48;
        public int NumStudentsPerGrade { get; set; } = 25;

        //30 Minutes
        protected double TestCaseTime = 30 * 60 * 1000;
        //30 students per minute
        protected double meanArrivalNumber = 0.5;

        //Teacher Tasks
        List<Task> GradeTasks = new List<Task>();

        //Student Tasks
        List<Task> StudentTasks = new List<Task>();

        Dictionary<string, PickupSimulationData> SimulationDictionary = new Dictionary<string, PickupSimulationData>();
        Random rng = new Random();

        #region Constructor
        public TypicalPickupScenario() { }
        #endregion


        /// <summary>
        /// Writes one tab-separated row of 10000 samples per mean to a fixed Windows path.
        /// </summary>
        public void GenerateArrivalNumbers(List<double> lambdas)
        {
            //Create a list of lists
            List<List<double>> valuesRepeatedMultipleTimesList = new List<List<double>>();
            foreach (var mean in lambdas)
            {
                var evaluator = new PoissonEvaluator(mean);

                var values = evaluator.GenerateSequence(10000);

                valuesRepeatedMultipleTimesList.Add(values);
            }

            File.WriteAllLines("C:\\Scratch\\PoissonTest.txt", valuesRepeatedMultipleTimesList.Select(d => string.Join("\t", d.Select(r => r.ToString()))));
        }
        /// <summary>
        /// Teachers are created and started before any guardian task.
        /// </summary>
        public async void StartSimulation()
        {
            CreateTasks();

            await TeachersGetReady();

            await ParentsStartArriving();
        }

        async Task TeachersGetReady()
        {
            foreach (var task in GradeTasks)
            {
                task.Start();
            }

            // Gives started teacher tasks a short head start. Nothing waits for their group joins.
            await Task.Delay(10);
        }

        async Task ParentsStartArriving()
        {
            PoissonEvaluator eval = new PoissonEvaluator(meanArrivalNumber);

            //Loop to start the student generation process, one step of 1000 ms per iteration, until all students have arrived or the test time runs out
            int totalArrived = 0;
            for (int stepMs = 1000, t = 0; t < TestCaseTime; t = t + stepMs)
            {
                //We will compute the amount of parents that arrived at this time stamp
                int newArrivedStudents = (int)eval.NextValue();

                //We want to start a method for preparing each student, according to newArrived that will take the entire time, per student, then it will signal to the teacher via grade.
                foreach (var arrivedStudent in StudentTasks.Skip(totalArrived).Take(newArrivedStudents))
                {
                    arrivedStudent.Start();
                }

                totalArrived += newArrivedStudents;

                await Task.Delay(stepMs);

                // Checked after the delay, so the last arrivals get one more step before the loop
                // ends.
                if (totalArrived >= StudentTasks.Count)
                {
                    //All students have arrived for this scenario.
                    break;
                }
            }
        }

        /// <summary>
        /// Fisher–Yates in place: k is drawn from 0..n, so every order is equally likely.
        /// </summary>
        public void Shuffle<T>(IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
        void CreateTasks()
        {
            for (int i = 0; i < NumBranches; i++)
            {
                //First create the Grade(Teacher) first, because the students need them to start or the data gets lost (message is in the ether,scattered u.u).
                for (int j = 0; j < NumGradesPerBranch; j++)
                {
                    var cts = new CancellationTokenSource();

                    // Names look like "Branch0_Grade3". Guardians derive the same string from
                    // their student names.
                    string gradeNameObject = "Branch" + i.ToString() + "_Grade" + j.ToString();
                    PickupSimulationTeacherData teacherPickupSimObject = new PickupSimulationTeacherData(gradeNameObject, cts, this);

                    if (!SimulationDictionary.Keys.Contains(gradeNameObject))
                    {
                        SimulationDictionary.Add(gradeNameObject, teacherPickupSimObject);
                    }

                    //Create the Task for the Grade and Store them in a list
                    Task gradeSimulationTask = new Task(() => teacherPickupSimObject.StartMainWork(), cts.Token);
                    GradeTasks.Add(gradeSimulationTask);
                }

                //Second, create the students, add the first student of the queue with their names only.
                for (int j = 0; j < NumGradesPerBranch; j++)
                {
                    for (int k = 0; k < NumStudentsPerGrade; k++)
                    {
                        var cts = new CancellationTokenSource();

                        string studentNameObject = "Branch" + i.ToString() + "_Grade" + j.ToString() + "_Student" + k.ToString();
                        List<string> studentList = new List<string>()
                        {
                            studentNameObject
                        };
                        //Parent is a queue of students in this case, each item added automatically sends a request, no need to add the student as its own queue
                        PickupSimulationParentData parentPickupSimObject = new PickupSimulationParentData(studentList, cts, this);
                        if (!SimulationDictionary.Keys.Contains(studentNameObject))
                        {
                            SimulationDictionary.Add(studentNameObject, parentPickupSimObject);
                        }

                        Task studentSimulationTask = new Task(() => parentPickupSimObject.StartMainWork(), cts.Token);
                        StudentTasks.Add(studentSimulationTask);
                    }
                }

                // Shuffles everything collected so far, so arrival order mixes grades and
                // branches.
                Shuffle(StudentTasks);
            }
        }
    }
}
