
/*
 * App modules numbered from ClassTestMaker = 0 to PaymentsSummary = 35; the blank lines neither
 * restart nor skip numbering, so UserInfo = 17 and StudentInfo = 23.
 */
namespace ModelsSharedProject.DataModels.Custom.Enums
{
    public enum AppModules
    {
        ClassTestMaker,
        ResultMaker,
        Attendance,
        TimeTable,
        Homework,
        StudentPerformanceAnalytics,
        StudentSchoolPickup,
        OnlineBookPurchasing,
        LostAndFound,
        Announcements,
        LeaveApplications,
        StaffInfo,
        SpellingsChecker,
        FeeCollection,
        FeeSetting,
        FeeVoucherGeneration,
        FeeVoucherManagement,

        /// <summary>
        /// Inserting a member anywhere above shifts every later value by one, e.g. UserInfo would
        /// become 18.
        /// </summary>
        UserInfo,
        AddRoles,
        Orders,
        LogOff,
        DeleteAccount,
        ShareFamilyLink,

        StudentInfo,
        GradeMapper,
        TeacherGradeAndSubject,
        FeeVoucherEditHistory,
        FeeVoucherDeleteHistory,
        FeeVoucherPrinting,
        BehaviourTracker,
        SafeguardingAndDSL,
        LearningTopicRevision,
        TuitorMarketPlace,
        OnlineSessions,
        LearningContentController,
        PaymentsSummary
    }
}
