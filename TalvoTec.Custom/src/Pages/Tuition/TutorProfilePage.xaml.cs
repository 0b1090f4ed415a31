/*
 * Shows a tutor profile, using a built-in sample profile when none is passed. Booking copies the
 * tutor's name, subjects and rating into a session request and pushes the booking page.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;

namespace TalvoTec.Custom.Pages.Tuition;

public partial class TutorProfilePage : ContentPage
{
	public TutorProfilePage(TutorProfile model = null)
	{
		InitializeComponent();

		var tutor = model ?? new TutorProfile
		{
			Name = "Sam Carter",
			Subjects = "Math, Physics",
			Rating = 4.9,
			IsAvailable = true,
			Degree = "MSc",
			FieldOfStudy = "Physics",
			AlmaMater = "GIKI",
			Bio = "Sam has over 10 years of experience teaching high school math and physics. He specializes in preparing students for board exams and standardized testing.",
            ImageUrl = "https://assets.example/Images/68a6bfa0-9e8b-4a54-9a83-0a98ef279927/Sample School_Logo.png"
        };

		BindingContext = tutor;
	}

	private async void OnBookSessionClicked(object sender, EventArgs e)
	{
		// Relies on the constructor having bound a TutorProfile; any other binding context makes
		// this cast throw.
		var tutor = (TutorProfile)BindingContext;

		var request = new TuitionSessionRequest
		{
			TutorName = tutor.Name,
			Subject = tutor.Subjects,
			Rating = tutor.Rating
		};

		await Navigation.PushAsync(new BookSessionPage(request));
	}
}
