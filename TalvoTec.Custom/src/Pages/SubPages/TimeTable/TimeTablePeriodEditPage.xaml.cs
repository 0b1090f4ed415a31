/*
 * Prepares the edit page for one timetable period by preselecting a teacher and subject on the
 * view model, then binding it. The period's own teacher is preferred, and with it its own subject,
 * or that teacher's first subject when no subject id is set. Otherwise the first listed teacher
 * and its first subject are used.
 */
using TalvoTec.Custom.ViewModels.TimeTable;

namespace TalvoTec.Custom.Pages.SubPages.TimeTable;

public partial class TimeTablePeriodEditPage : ContentPage
{
    public TimeTablePeriodEditPage(TimeTablePeriodEditViewModel vm)
    {
        InitializeComponent();
        ChooseSelectedTeacherAndSubject(vm);
        
        BindingContext = vm;
    }

    private static void ChooseSelectedTeacherAndSubject(TimeTablePeriodEditViewModel vm)
    {
        if (vm.OriginalTimeTablePeriodViewModel.TeacherId is not null)
        {
            var assignedTeacherId = vm.OriginalTimeTablePeriodViewModel.TeacherId;
            TimeTableTeacherViewModel? assignedTeacher = vm.TeacherDtos.Where(t => t.TeacherId == assignedTeacherId)
                .FirstOrDefault();
            
            if (assignedTeacher is not null)
            {
                vm.SelectedTeacher = assignedTeacher;

                if (vm.OriginalTimeTablePeriodViewModel.SubjectId is not null)
                {
                    var assignedSubjectId = vm.OriginalTimeTablePeriodViewModel.SubjectId;
                    var assignedSubject = assignedTeacher.Subjects.Where(s => s.SubjectId == assignedSubjectId).FirstOrDefault();

                    if (assignedSubject is not null)
                    {
                        vm.SelectedSubject = assignedSubject;
                        return;
                    }
                }
                else
                {
                    vm.SelectedSubject = assignedTeacher.Subjects.FirstOrDefault();
                    return;
                }

                // When the stored subject id matches none of this teacher's subjects, the teacher
                // stays selected and SelectedSubject is left as it was.
                return;
            }
        }

        // Reached when the period has no teacher id, or that id matches no entry in TeacherDtos.
        vm.SelectedTeacher = vm.TeacherDtos.FirstOrDefault();
        vm.SelectedSubject = vm.SelectedTeacher.Subjects.FirstOrDefault();
    }
}
