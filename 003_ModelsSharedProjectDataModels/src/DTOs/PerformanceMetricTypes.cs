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
        [Display(Name = "Fee Status")]
        CurrentFeeStatus,
        [Display(Name = "Sibling Discount")]
        SiblingDiscount,
        [Display(Name = "Fee Default Amount")]
        FeeDefault,

        //Student Section
        [Display(Name = "Academic Performance")]
        Academics,
        Attendance,
        Behaviour,
        [Display(Name = "Documentation Status")]
        Documentation,

        //Teacher Section
        [Display(Name = "Lesson Progress")]
        LessonProgress,
        [Display(Name = "Homework Diligence")]
        HomeworkPerformance,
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
        [Display(Name="Students with A Grade")]
        CampusStudentsA,
        //Daily Activities
        [Display(Name = "Class Tests Recorded")]
        ClassTestsRecorded,
        [Display(Name = "Results Created")]
        ResultsCreated,
        [Display(Name = "Students Disbursed")]
        StudentsDisbursed,
        [Display(Name = "Staff Leaves Submitted")]
        StaffLeavesSubmitted,
        [Display(Name = "Student Leaves Submitted")]
        StudentLeavesSubmitted
    }
}
