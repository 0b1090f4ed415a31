/*
 * Bindable list entry for one student, holding its index, display name and whether the father's
 * details are missing, plus an Animate command for the item's animation.
 */
using ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
using TalvoTec.Custom.AccountTemplates;
using ModelsSharedProject.DataModels.Custom.Interfaces;
using ModelsSharedProject.DataModels.DTOs.AppDTOs;

using ModelsSharedProject.DataModels.ViewModels;
using System.Windows.Input;
using ModelsSharedProject.DataModels.Custom.Abstract;
using System.ComponentModel.DataAnnotations;

namespace TalvoTec.Custom.ViewModels.StudentViewModels;

public class StudentItemViewModel : BaseInfoViewModel, IAnimatableModel
{
	public int StudentIndex { get; set; }

	public string Name { get; set; }

    public bool? IsFatherInfoMissing { get; set; }

    public ICommand Animate { get; set; }

	private bool _StartAnimation;
	public bool StartAnimation
	{
		get => _StartAnimation;

		set
		{
			_StartAnimation = value;
			OnPropertyChanged(nameof(StartAnimation));
		}
	}

	public StudentItemViewModel(Student student, bool isFatherInfoMissing)
	{
		ModelId = student.Id;
		// Name stays null when the student has no PersonalDetail.
		Name = student.PersonalDetail?.FullName;
		IsFatherInfoMissing = isFatherInfoMissing;

		// AnimateContainer Initialization
        Animate = new Command(execute: () =>
		{
			StartAnimation = true;

			StartAnimation = false;
		},
#pragma warning disable CS8601 // Possible null reference assignment.
        canExecute: () => true);
#pragma warning restore CS8601 // Possible null reference assignment.
    }
}
