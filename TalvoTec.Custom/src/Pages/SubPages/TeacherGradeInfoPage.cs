/*
 * Shows which subjects and teacher roles are assigned to one grade for a teacher, lets the user
 * toggle them, and posts the selection back. The constructor adjusts the heading wording for
 * teacher or non-teacher viewers and turns the incoming DTO into selectable view models bound to
 * two collections. Saving freezes the UI, sends only the selected items with the stored grade and
 * teacher ids, and closes the modal page on success. FreezeUI and UnFreezeUI switch the save
 * button and a blocking layout between them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using TalvoTec.Custom.AccountTemplates;
using TalvoTec.Custom.AccountTemplates.ViewModels;
using TalvoTec.Custom.AccountTemplates.Views.Common;
using ModelsSharedProject;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Networking;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Media;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Controls.Internals;
using TalvoTec.Custom.Interfaces;
using TalvoTec.Custom.ViewModels.Grades;
using ModelsSharedProject.DataModels;
namespace TalvoTec.Custom.Pages.SubPages
{
    public partial class TeacherGradeInfoPage : ContentPage, IFreezableView
    {
        /// <summary>
        /// Set once in the constructor; the save handler sends _gradeId in the request body and
        /// _teacherId in the request path.
        /// </summary>
        int _gradeId;
        int _teacherId;

        public TeacherGradeInfoPage(GradeInfoDTO dto, int gradeId, int teacherId, string teacherName = null)
        {

            InitializeComponent();

            // Teacher users see the heading addressed to themselves; other roles see the given
            // teacher name, or the generic word "Teacher" when no name is passed.
            if (StaticReferences.IsCurrentRoleATeacherRole)
            {
                subjectSelectionTitleLabel.Text += " you";
            }
            else
            {
                if(teacherName == null)
                {
                    subjectSelectionTitleLabel.Text += " Teacher";
                    // Replace changes the text only if the label contains "your"; otherwise it
                    // stays as it was.
                    roleSelectionLabel.Text = roleSelectionLabel.Text.Replace("your", "Teacher's");
                }
                else
                {
                    subjectSelectionTitleLabel.Text += $" {teacherName}";
                    roleSelectionLabel.Text = roleSelectionLabel.Text.Replace("your", $"{teacherName}'s");
                }
            }

            NavigatedTo += TeacherGradeInfoPage_NavigatedTo;

            // ToList gives each collection a List, which SaveButton_Clicked relies on when it
            // casts ItemsSource back.
            SubjectCollection.ItemsSource = dto.Subjects.Select(s => new GradeInfoViewModel()
            {
                ModelId = s.ModelId,
                Title = s.Name,
                IsSelected = s.IsActive
            }).ToList();

            // Only roles that AuthorizedAppTeacherRoles reports as active are listed, so inactive
            // roles are never shown and never posted back.
            RolesCollection.ItemsSource = dto.TeacherRoles.Where(r => AuthorizedAppTeacherRoles.IsTeacherRoleActive(r.Name)).Select(r => new GradeInfoViewModel()
            {
                ModelId = r.TeacherRoleId,
                Title = AuthorizedAppTeacherRoles.AliasDictionary[r.Name],
                IsSelected = r.IsPresent
            }).ToList();

            _gradeId = gradeId;
            _teacherId = teacherId;

            BackImage.IsVisible = true;
        }

        private void TeacherGradeInfoPage_NavigatedTo(object sender, NavigatedToEventArgs e)
        {
            // The back image is shown again only while this page is still on the modal stack.
            if (Shell.Current.Navigation.ModalStack.Contains(this))
            {
                BackImage.IsVisible = true;
            }
        }

        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            FreezeUI();
            var subjects = SubjectCollection.ItemsSource as List<GradeInfoViewModel>;
            var roles = RolesCollection.ItemsSource as List<GradeInfoViewModel>;

            // IsSelected is nullable; GetValueOrDefault treats a null as unselected.
            var subjects2 = subjects.Where(s => s.IsSelected.GetValueOrDefault()).ToList();
            var roles2 = roles.Where(s => s.IsSelected.GetValueOrDefault()).ToList();

            List<SubjectDTO> _subjectsDTO = new List<SubjectDTO>();
            List<TeacherRoleDTO> _rolesDTO = new List<TeacherRoleDTO>();

            foreach (var subject in subjects2) 
            {
                // Only the ModelId is sent; every selected subject must carry a value, because
                // .Value is read directly.
                _subjectsDTO.Add(new SubjectDTO() { ModelId = subject.ModelId.Value });
            }

            foreach (var role in roles2)
            {
                _rolesDTO.Add(new TeacherRoleDTO() { TeacherRoleId = role.ModelId });
            }

            var dto = new GradeInfoPostDTO()
            {
                GradeId = _gradeId,
                Subjects = _subjectsDTO,
                TeacherRoles = _rolesDTO
            };

            // The teacher id goes in the URL and the grade id in the body, authorised with the
            // main account's JWT.
            var result = await StaticReferences.HttpCommsObject.PostEntity(dto, $"Teachers/UpdateTeacherGradeInfo/{_teacherId}", StaticReferences.DataBase.MainUserInfoAccount.JWTToken);

            if(result.IsSuccessStatusCode)
            {
                await DisplayAlert("Success", "Grade information updated successfully.", "OK");
                await Shell.Current.Navigation.PopModalAsync();
            }
            else
            {
                await DisplayAlert("Failed", "Could not update Grade information.\nPlease try later.", "OK");
            }
            // Runs after both branches; after a success the page has already been popped, so this
            // only resets its controls.
            UnFreezeUI();
        }

     

        private async void BackImage_Tapped(object sender, TappedEventArgs e)
        {
            await Shell.Current.Navigation.PopModalAsync();
        }
       
        /// <summary>
        /// FreezeUI and UnFreezeUI disable the save button and show the blocker, so a save cannot
        /// be started twice while one is in flight.
        /// </summary>
        public void FreezeUI()
        {
            SaveButton.IsEnabled = false;
            BlockerVerticalLayout.IsVisible = true;
        }

        public void UnFreezeUI()
        {
            SaveButton.IsEnabled = true;
            BlockerVerticalLayout.IsVisible = false;
        }

        private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {

        }
    }
}
