using Newtonsoft.Json;

namespace ModelsSharedProject
{
    /// <summary>
    /// App-wide settings shared by the client libraries, the models and the app: JSON settings,
    /// date formats, the app key header, lengths and folder ids.
    /// </summary>
    public static class AppConfig
    {
        public static JsonSerializerSettings JsonSerializerSettings { get; } = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            NullValueHandling = NullValueHandling.Ignore
        };

        public const string AppDisplayName = "TalvoTec";

        /// <summary>
        /// The header name RestService sends with the app secret as its value.
        /// </summary>
        public const string AppKey = "AppKey";
        public const string AppSecret = "TalvoTecClientApp";

        public const string DateStringFormat = "dd MMM yyyy";
        public const string DateStringFormatNumeric = "dd-MM-yyyy";
        public const string DateTimeStringFormat = "dd-MM-yyyy hh:mm tt";
        public const string MonthYearFormat = "MMMM yyyy";

        public const int FetchHistoryInDays = 30;
        public const int MinUserPasswordLength = 6;
        public const int OTPLength = 6;
        public const int GpsRequestTimeout = 10;

        public const string VirtualDomainName = "talvotecdevice";
        public const string VirtualUserPassword = "VirtualUser#1";
        public const string VirtualDeviceID = "virtual-device";

        public const string ImageFolderGUID = "3f1c9a52-6d0e-4b8a-9c41-2b7e5d8f0a13";
        public const string UploadFolderGUID = "8a2d4e6f-1b3c-4d5e-8f90-a1b2c3d4e5f6";
        public const string AiInteractionDelimitingGuid = "c7e1f0d2-5a4b-4c3d-9e8f-7a6b5c4d3e2f";
        public const string AssignmentSeparator = "<|>";
        public const string TeacherConfirmationForStudentPickup = "TeacherConfirmedStudentPickup";

        public static class AppModules
        {
            public static class FeeProcessing
            {
                public const string DateTimeFormat = "dd MMM yyyy";
            }
        }
    }
}
