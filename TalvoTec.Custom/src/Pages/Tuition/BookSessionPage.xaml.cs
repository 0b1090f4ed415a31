/*
 * Shows a booking form for a tuition session, bound to a TuitionSessionRequest. The constructor
 * replaces the request's time slots with four fixed slots and builds the subject choices from its
 * comma-separated Subject text. Submitting checks the chosen slot and subject, confirms with the
 * tutor's name, then leaves the page.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;

namespace TalvoTec.Custom.Pages.Tuition;

public partial class BookSessionPage : ContentPage
{
    private TuitionSessionRequest Booking;

    public BookSessionPage(TuitionSessionRequest model)
    {
        InitializeComponent();
        // A null model is replaced with a new request, so the binding and the pickers below always
        // have a target.
        Booking = model ?? new TuitionSessionRequest();
        BindingContext = Booking;

        Booking.TimeSlots = new List<TuitionSlot>
        {
            new TuitionSlot { Label = "09:00 AM", Capacity = 3, Booked = 1 },
            new TuitionSlot { Label = "11:00 AM", Capacity = 2, Booked = 2 },
            new TuitionSlot { Label = "02:00 PM", Capacity = 3, Booked = 0 },
            new TuitionSlot { Label = "04:00 PM", Capacity = 1, Booked = 0 },
        };

        TimePicker.ItemsSource = Booking.TimeSlots;
        TimePicker.ItemDisplayBinding = new Binding("Display");
        TimePicker.SelectedIndex = 0;

        // "Maths, Physics" becomes two entries, Maths and Physics, because the spaces around each
        // name are trimmed.
        SubjectPicker.ItemsSource = Booking.Subject.Split(',', StringSplitOptions.TrimEntries);
        SubjectPicker.SelectedIndex = 0;

        DatePicker.MinimumDate = DateTime.Today;
    }

    private async void OnSubmitClicked(object sender, EventArgs e)
    {
        var selected = TimePicker.SelectedItem as TuitionSlot;
        // A slot with no places left is refused before the subject is checked.
        if (selected == null || selected.Remaining <= 0)
        {
            await DisplayAlert("Unavailable", "Please select a valid time slot with availability.", "OK");
            return;
        }
        
        string? time = TimePicker.SelectedItem?.ToString();
        string? subject = SubjectPicker.SelectedItem?.ToString();

        if (time == null || subject == null)
        {
            await DisplayAlert("Incomplete", "Please select a time and subject.", "OK");
            return;
        }

        await DisplayAlert("Success", $"Your session with {Booking.TutorName} has been requested!", "OK");
        // DisplayAlert is awaited, so the page closes only after the confirmation is dismissed.
        await Navigation.PopAsync();
    }
}
