using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels.Grades
{
    /// <summary>
    /// A checkable row of the teacher's grade info page: a subject or a teacher role, by id and
    /// title. IsSelected is nullable, as the DTOs it comes from are.
    /// </summary>
    public class GradeInfoViewModel : BaseInfoViewModel
    {
        private string _Title;
        private bool? _IsSelected;

        public new int? ModelId { get; set; }

        public string Title
        {
            get => _Title;
            set
            {
                _Title = value;
                OnPropertyChanged();
            }
        }

        public bool? IsSelected
        {
            get => _IsSelected;
            set
            {
                _IsSelected = value;
                OnPropertyChanged();
            }
        }
    }
}
