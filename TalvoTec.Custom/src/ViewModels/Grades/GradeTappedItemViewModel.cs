/*
 * Wraps a grade entry in a tappable item: its command raises GradeTappedEvent with the grade's
 * ModelId boxed as the sender and null event args, so subscribers read the id from the sender
 * argument.
 */
using TalvoTec.Custom.Pages;
using TalvoTec.Custom.Pages.Registration;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using ModelsSharedProject.DataModels.Custom.Helpers;
using System.Windows.Input;

namespace TalvoTec.Custom.ViewModels.Grades
{
    public class GradeTappedItemViewModel : StaffGradeDTO
    {
        public event EventHandler GradeTappedEvent;
        public ICommand ItemTappedCommand {  get; set; }

        public GradeTappedItemViewModel(StaffGradeDTO dto)
        {
            GradeInitials = dto.GradeInitials;
            SectionName = dto.SectionName;
            Name = dto.Name;
            ModelId = dto.ModelId;
            ItemTappedCommand = new Command(() =>
            {
                // With no subscriber attached, a tap does nothing.
                if (GradeTappedEvent != null)
                {
                    GradeTappedEvent(ModelId, null);
                }
            },
            () => true);
        }
    }
}
