/*
 * Read-only content view that builds its XAML components, then holds the given student model.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;

namespace TalvoTec.Custom.Pages.SubViews;

public partial class StudentViewReadOnly : ContentView
{
	public StudentViewReadOnly(Student model)
	{
        InitializeComponent();
        Model = model;
    }

    public Student Model { get; set; }
}
