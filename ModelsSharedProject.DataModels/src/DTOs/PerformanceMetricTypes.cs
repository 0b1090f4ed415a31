/*
 * Lists the metric kinds that dashboards report, mostly with a Display label for headings. Members
 * are numbered from 0 in declaration order, so SalaryStatus is 0 and StudentEnrollmentMetrics is
 * 81, giving 82 distinct values. The block at the end adds second names that reuse existing values
 * and create no new ones. Several similar names, such as CampusRevenue, TotalMonthlyRevenue and
 * TotalRevenue, are separate values and are not aliases of one another.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows;

namespace ModelsSharedProject.DataModels.DTOs
{
    /// <summary>
    /// Metrics shown on dashboards, grouped by the section comments; stored values follow member
    /// order, so add new members at the end.
    /// </summary>
    public enum PerformanceMetricTypes
    {
        //Fee Section
        [Display(Name = "Salary Status")]
        SalaryStatus,
        /// <summary>
        /// Value 1; the FeeStatus alias below shares it, so parsing either name gives the same
        /// metric.
        /// </summary>
        [Display(Name = "Fee Status")]
        CurrentFeeStatus,
        [Display(Name = "Sibling Discount")]
        SiblingDiscount,
        /// <summary>
        /// Value 3, which OutstandingFeeAmount also names; OutstandingFeeInstallments and
        /// TotalOutstandingDues further down are different values.
        /// </summary>
        [Display(Name = "Fee Default Amount")]
        FeeDefault,

        //Student Section
        [Display(Name = "Academic Performance")]
        Academics,
        /// <summary>
        /// Attendance and Behaviour have no Display attribute, unlike their neighbours, so a lookup
        /// of that attribute finds nothing for these two members.
        /// </summary>
        Attendance,
        Behaviour,
        [Display(Name = "Documentation Status")]
        Documentation,

        //Teacher Section
        [Display(Name = "Lesson Progress")]
        LessonProgress,
        [Display(Name = "Homework Diligence")]
        HomeworkPerformance,
        /// <summary>
        /// Value 10; the Teacher section runs from LessonProgress at 8 to EventPerformance at 13.
        /// </summary>
        [Display(Name = "Lecture Recordings")]
        LectureRecording,
        [Display(Name = "Task Diligence")]
        TasksPerformance,
        [Display(Name = "360 Feedback")]
        FeedbackPerformance,
        [Display(Name = "Event(s) Execution")]
        EventPerformance,

        //Campus Section
        [Display(Name="Total Enrollments")]
        CampusTotalEnrollments,
        /// <summary>
        /// Covers only the last month, whereas CampusNewStudents has no period limit.
        /// </summary>
        [Display(Name = "New Students in Last Month")]
        CampusNewMonthlyStudents,
        /// <summary>
        /// Value 16, one after CampusNewMonthlyStudents at 15; the two count new students over
        /// different periods and are stored apart.
        /// </summary>
        [Display(Name = "New Students")]
        CampusNewStudents,
        [Display(Name = "Students Left")]
        CampusStudentsLeaving,
        [Display(Name = "Students Graduated")]
        CampusStudentsGraduated,
        [Display(Name = "Student Enrollment Health")]
        CampusStudentEnrollmentHealth,
        /// <summary>
        /// A percentage, unlike the counts and amounts around it.
        /// </summary>
        [Display(Name="Defaulter Percentage")]
        CampusFeeDefaulterPercentage,
        /// <summary>
        /// Value 21, distinct from SalaryStatus at 0 in the Fee section, even though both concern
        /// salary.
        /// </summary>
        [Display(Name = "Campus Salary")]
        CampusSalary,
        [Display(Name = "Campus Revenue")]
        CampusRevenue,
        [Display(Name = "Campus Expenses")]
        CampusExpenses,
        [Display(Name = "Campus Budget")]
        CampusBudget,
        /// <summary>
        /// Combined figure; the four board-specific metrics that follow cover one board each.
        /// </summary>
        [Display(Name = "International Examinations Performance")]
        InternationalBoardPerformance,
        /// <summary>
        /// Value 26, shared with the AQAMetrics alias; the board metrics then take 27, 28 and 29 in
        /// order.
        /// </summary>
        [Display(Name = "AQA Performance")]
        AQAPerformance,
        [Display(Name = "IGCSE Performance")]
        IGCSEPerformance,
        [Display(Name = "Edexcel Performance")]
        EdExcelPerformance,
        [Display(Name = "IB Performance")]
        IBPerformance,
        /// <summary>
        /// The Display name holds a non-ASCII star, so the file must be saved with an encoding that
        /// keeps it.
        /// </summary>
        [Display(Name = "Students with A★")]
        CampusStudentsAStar,
        /// <summary>
        /// Value 31, the last in the Campus section, which runs from 14; its ASCII label sets it
        /// apart from the A★ metric before it.
        /// </summary>
        [Display(Name="Students with A Grade")]
        CampusStudentsA,
        //Daily Activities
        [Display(Name = "Class Tests Recorded")]
        ClassTestsRecorded,
        /// <summary>
        /// Daily Activities take values 32 to 36, so ResultsCreated is 33.
        /// </summary>
        [Display(Name = "Results Created")]
        ResultsCreated,
        [Display(Name = "Students Disbursed")]
        StudentsDisbursed,
        [Display(Name = "Staff Leaves Submitted")]
        StaffLeavesSubmitted,
        [Display(Name = "Student Leaves Submitted")]
        StudentLeavesSubmitted,

        //Stakeholder Section
        [Display(Name = "Attendance Discipline")]
        AttendanceDiscipline,
        /// <summary>
        /// Stakeholder metrics start at 37 with AttendanceDiscipline, so EngagementRate is 38.
        /// </summary>
        [Display(Name = "Engagement Rate")]
        EngagementRate,
        [Display(Name = "Customer Satisfaction Index")]
        CustomerSatisfactionIndex,
        [Display(Name = "Outstanding Fee Installments")]
        OutstandingFeeInstallments,
        [Display(Name = "Safe Space Compliance")]
        SafeSpaceCompliance,
        [Display(Name = "Tasks Completed")]
        TasksCompleted,
        [Display(Name = "Students Coordinated")]
        StudentsCoordinated,
        [Display(Name = "Coordination Success Rate")]
        CoordinationSuccessRate,
        [Display(Name = "Average Class Rating")]
        AverageClassRating,
        [Display(Name = "Behavioral Health")]
        BehavioralHealth,
        [Display(Name = "Flag Status")]
        FlagStatus,
        [Display(Name = "Delivery Punctuality")]
        DeliveryPunctuality,
        [Display(Name = "Observation Average")]
        ObservationAverage,
        [Display(Name = "Departmental Rank")]
        DepartmentalRank,
        [Display(Name = "Faculty Count")]
        FacultyCount,
        [Display(Name = "Staff Count")]
        StaffCount,
        [Display(Name = "Principle Offense Reports")]
        PrincipleOffenseReports,
        [Display(Name = "Student Training Hours")]
        StudentTrainingHours,
        [Display(Name = "Performance Demand Ratio")]
        PerformanceDemandRatio,
        [Display(Name = "Monthly Fee Collection Rate")]
        MonthlyFeeCollectionRate,
        [Display(Name = "Total Outstanding Dues")]
        TotalOutstandingDues,
        [Display(Name = "Total Monthly Revenue")]
        TotalMonthlyRevenue,
        /// <summary>
        /// Value 59, the last Stakeholder member; TotalRevenue below starts the Dashboard section
        /// at 60.
        /// </summary>
        [Display(Name = "Total Collections")]
        TotalCollections,

        //Dashboard Section
        [Display(Name = "Total Revenue")]
        TotalRevenue,
        [Display(Name = "Total Payments")]
        TotalPayments,
        [Display(Name = "Total Outstanding")]
        TotalOutstanding,
        [Display(Name = "Total SMS Costs")]
        TotalSMSCosts,
        [Display(Name = "Class Test Performance")]
        ClassTestPerformance,
        [Display(Name = "Class Test Submissions")]
        ClassTestSubmissions,
        [Display(Name = "School Average")]
        SchoolAverage,
        [Display(Name = "Student Average")]
        StudentAverage,
        [Display(Name = "Subject Performance")]
        SubjectPerformance,
        [Display(Name = "Total Burden")]
        TotalBurden,
        /// <summary>
        /// Value 70, a separate metric from both the Student section's Attendance at 5 and the
        /// Attendance Summary at 80.
        /// </summary>
        [Display(Name = "Average Attendance")]
        AverageAttendance,
        [Display(Name = "Behaviour Tracking Admin Quality")]
        BehaviourTrackingAdminQualityMetric,
        [Display(Name = "Behaviour Tracking Admin Performance")]
        BehaviourTrackingAdminPerformance,
        [Display(Name = "Behaviour Tracking Attendance")]
        BehaviourTrackingAttendance,
        /// <summary>
        /// Value 74; its name differs from the next member's in the case of "Tabled" and in the
        /// "Percentage" suffix, so even a case-insensitive parse keeps the two apart.
        /// </summary>
        [Display(Name = "Timetabled Lesson Engagement Percentage")]
        TimeTabledLessonEngagementPercentage,
        [Display(Name = "Timetabled Lesson Engagement")]
        TimetabledLessonEngagement,
        [Display(Name = "Timetabled Lessons Count")]
        TimetabledLessonsCount,
        /// <summary>
        /// TimetableMetrics and TimeTableLessonsSummary differ in the case of "Table", so a
        /// case-sensitive parse must use the exact spelling.
        /// </summary>
        [Display(Name = "Timetable Metrics")]
        TimetableMetrics,
        [Display(Name = "Timetable Lessons Summary")]
        TimeTableLessonsSummary,
        [Display(Name = "Behavior Tracking Summary")]
        BehaviorTrackingSummaryMetrics,
        [Display(Name = "Attendance Summary")]
        AttendanceSummaryMetrics,
        /// <summary>
        /// The last distinct member, at 81; a metric added after it gets 82, while one inserted
        /// earlier would move every later value up by one.
        /// </summary>
        [Display(Name = "Student Enrollment Metrics")]
        StudentEnrollmentMetrics,

        // Names the callers use for the members above; each repeats its member's Display name,
        // as ToString may return either name of a shared value in an enum this long.
        [Display(Name = "Fee Status")]
        FeeStatus = CurrentFeeStatus,
        /// <summary>
        /// Resolves to FeeDefault, value 3.
        /// </summary>
        [Display(Name = "Fee Default Amount")]
        OutstandingFeeAmount = FeeDefault,
        /// <summary>
        /// Resolves to CampusTotalEnrollments, value 14, so a request for TotalStudents gets the
        /// enrollment figure.
        /// </summary>
        [Display(Name = "Total Enrollments")]
        TotalStudents = CampusTotalEnrollments,
        /// <summary>
        /// Resolves to CampusExpenses, value 23, and not to CampusBudget at 24.
        /// </summary>
        [Display(Name = "Campus Expenses")]
        TotalOperationalCost = CampusExpenses,
        [Display(Name = "AQA Performance")]
        AQAMetrics = AQAPerformance,
        [Display(Name = "IGCSE Performance")]
        IGCSEMetrics = IGCSEPerformance,
        [Display(Name = "Edexcel Performance")]
        EdexcelMetrics = EdExcelPerformance,
        /// <summary>
        /// The last alias; IBMetrics resolves to IBPerformance at 29, so 81 stays the highest
        /// value.
        /// </summary>
        [Display(Name = "IB Performance")]
        IBMetrics = IBPerformance
    }
}
