/*
 * Shows an in-memory list of tutors that the user can narrow by search text and subject, sort, and
 * open as a profile page. The constructor fills the master collection and binds the list and both
 * pickers. The shown code never changes the master collection afterwards: each filter builds a
 * fresh collection from it and swaps that into the list's ItemsSource. The search box and both
 * pickers go through one method that combines all three inputs, while the subject buttons filter
 * on their own text alone. Viewing a profile copies the row's tutor into a richer profile object
 * and pushes a new page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using TalvoTec.Custom.Pages.Tuition;
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels.Tuition;
using System.Collections.ObjectModel;

namespace TalvoTec.Pages.Tutors
{
    public partial class MarketplacePage : ContentPage
    {
        /// <summary>
        /// Master list that every filter starts from, holding all tutors in constructor order.
        /// </summary>
        ObservableCollection<Tutor> AllTutors;
        /// <summary>
        /// The first entry means no subject filter in ApplySortAndFilter; the others are matched
        /// case-insensitively as substrings of each tutor's Subjects text.
        /// </summary>
        List<string> AllSubjects = new()
        {
            "All Subjects", "Math", "English", "Science", "History"
        };

        /// <summary>
        /// These exact strings are the keys of the sort switch in ApplySortAndFilter, so changing
        /// one here without changing the switch leaves that choice unsorted.
        /// </summary>
        List<string> SortOptions = new()
        {
            "Name (A-Z)", "Rating (High → Low)", "Rating (Low → High)", "Availability"
        };

        public MarketplacePage()
        {
            InitializeComponent();

            AllTutors = new ObservableCollection<Tutor>
            {
                new Tutor
                {
                    Id = 1, Name = "Ali Khan", Subjects = "Math, Physics", Rating = 4.4, IsAvailable = true,
                    ImageUrl = "https://tutors.example/Images/68a6bfa0-9e8b-4a54-9a83-0a98ef279927/Sample Academy_Logo.png"
                },
                new Tutor
                {
                    Id = 2, Name = "Sara Ahmed", Subjects = "English, History", Rating = 4.7, IsAvailable = false,
                    ImageUrl = "https://tutors.example/Images/68a6bfa0-9e8b-4a54-9a83-0a98ef279927/Sample Academy_Logo.png"
                },
                new Tutor
                {
                    Id = 3, Name = "John Smith", Subjects = "Science, Biology", Rating = 4.8, IsAvailable = true,
                    ImageUrl = "https://tutors.example/Images/68a6bfa0-9e8b-4a54-9a83-0a98ef279927/Sample Academy_Logo.png"
                }
            };

            TutorList.ItemsSource = AllTutors;

            SubjectPicker.ItemsSource = AllSubjects;
            // Index 0 selects "All Subjects", so no subject filter applies at first.
            SubjectPicker.SelectedIndex = 0;

            SortPicker.ItemsSource = SortOptions;
            // Index 0 selects name order.
            SortPicker.SelectedIndex = 0;
        }

        void OnSubjectFilterClicked(object sender, EventArgs e)
        {
            if (sender is Button button)
            {
                // Lowercasing both sides makes the match case-insensitive, so a button reading
                // "Math" matches "Math, Physics". Only the button text is used; the search text
                // and sort choice are ignored here.
                var subject = button.Text.ToLower();
                var filtered = AllTutors
                    .Where(t => t.Subjects.ToLower().Contains(subject))
                    .ToList();
                TutorList.ItemsSource = new ObservableCollection<Tutor>(filtered);
            }
        }

        void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            ApplySortAndFilter();
        }

        void OnSubjectPickerChanged(object sender, EventArgs e)
        {
            ApplySortAndFilter();
        }

        void OnSortPickerChanged(object sender, EventArgs e)
        {
            ApplySortAndFilter();
        }

        void ApplySortAndFilter()
        {
            // A null search text becomes empty, which skips the text filter.
            var query = SearchBox.Text?.ToLower() ?? "";
            var selectedSubject = SubjectPicker.SelectedItem?.ToString();
            var sortOption = SortPicker.SelectedItem?.ToString();

            var filtered = AllTutors.AsEnumerable();

            // Filter by search bar
            if (!string.IsNullOrWhiteSpace(query))
            {
                // Matches the name or the subjects as a substring, so "sci" keeps a tutor whose
                // subjects are "Science, Biology".
                filtered = filtered.Where(t =>
                    t.Name.ToLower().Contains(query) || t.Subjects.ToLower().Contains(query));
            }

            // Filter by subject
            if (!string.IsNullOrWhiteSpace(selectedSubject) && selectedSubject != "All Subjects")
            {
                filtered = filtered.Where(t => t.Subjects.ToLower().Contains(selectedSubject.ToLower()));
            }

            // Sort
            filtered = sortOption switch
            {
                "Name (A-Z)" => filtered.OrderBy(t => t.Name),
                "Rating (High → Low)" => filtered.OrderByDescending(t => t.Rating),
                "Rating (Low → High)" => filtered.OrderBy(t => t.Rating),
                "Availability" => filtered.OrderByDescending(t => t.IsAvailable),
                _ => filtered
            };

            // The filters and the sort are deferred and run only when this collection enumerates
            // them. With ratings 4.4, 4.7 and 4.8, High → Low gives 4.8, 4.7, 4.4. Availability
            // puts available tutors first because true sorts above false in descending order. A
            // null or unknown sort option keeps master order.
            TutorList.ItemsSource = new ObservableCollection<Tutor>(filtered);
        }

        async void OnViewProfileClicked(object sender, EventArgs e)
        {
            // Acts only when the button's BindingContext is a Tutor; otherwise the click does
            // nothing.
            if (sender is Button button && button.BindingContext is Tutor tutor)
            {
                // Copies the list fields; the remaining profile fields are fixed values, the same
                // for every tutor.
                var fullProfile = new TutorProfile
                {
                    Name = tutor.Name,
                    Subjects = tutor.Subjects,
                    Rating = tutor.Rating,
                    IsAvailable = tutor.IsAvailable,
                    ImageUrl = tutor.ImageUrl,
                    Degree = "MSc", // default/dummy data
                    FieldOfStudy = "Physics",
                    AlmaMater = "GIKI",
                    Bio = "Ali has over 10 years of experience preparing students for board exams."
                };

                // Pushes the profile page onto this page's navigation stack.
                await Navigation.PushAsync(new TutorProfilePage(fullProfile));
            }
        }
    }
}
