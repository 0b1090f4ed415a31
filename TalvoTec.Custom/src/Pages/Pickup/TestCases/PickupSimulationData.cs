using ClientLibrariesNET;
using TalvoTec.Custom.AccountTemplates;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace TalvoTec.Custom.Pages.Pickup.TestCases
{
    /// <summary>
    /// There are some valid entities to serve the simulation as containers.
    /// One base class, and two inheriting classes from that.
    /// The Parent variant and the Teacher variant.
    /// Each variant is initated with a different number of objects too.
    /// </summary>
    public abstract class PickupSimulationData
    {
        #region ProtectedMembers
        protected int totalStudentsDisbursed = 0;
        protected abstract int ProcessingTimePerStudent { get; set; }
        protected abstract Task StartDisbursement();
        protected CancellationTokenSource TokenSource;
        //At the end of the Simulation we will need this for some final calculations
        protected TypicalPickupScenario PickupScenario { get; set; }
        protected HubComms MainHub { get; set; }
        #endregion


        #region PublicMembers
        //A Generic Data Container, Children will have a certain number of items in the collection.
        public ObservableCollection<string> StudentList { get; set; }
        #endregion


        #region Constructor
        public PickupSimulationData(CancellationTokenSource tokenSource, TypicalPickupScenario pickupScenario)
        {
            string jwtToken = StaticReferences.DataBase.MainUserInfoAccount.JWTToken;

            // "ServerWebHubUri" must be defined in the application resources.
            string hubJsonInfo = Application.Current.Resources["ServerWebHubUri"].ToString();

            MainHub = new HubComms(hubJsonInfo, jwtToken);


            StudentList = new ObservableCollection<string>();

            TokenSource = tokenSource;

            // Subscribed in the base constructor, so items a subclass constructor adds go through
            // the subclass's override of the handler.
            StudentList.CollectionChanged += StudentList_CollectionChanged;

            PickupScenario = pickupScenario;
        }
        #endregion



        #region Methods
        public virtual void StartMainWork()
        {
            MainHub.Connect();
        }
        /// <summary>
        /// Disconnects first, then cancels. After Cancel, ThrowIfCancellationRequested always
        /// throws, so the catch always disposes the token source.
        /// </summary>
        protected virtual void FinishTask()
        {
            MainHub.Disconnect();

            TokenSource.Cancel();

            try
            {
                //This should throw a TaskCanceled exception and we just dispose
                TokenSource.Token.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                TokenSource.Dispose();
            }
        }

        protected virtual void StudentList_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) { }
        #endregion
    }
}
