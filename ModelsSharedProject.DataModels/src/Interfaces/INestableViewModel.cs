/*
 * Contract for items in grouped lists: each query takes a group name, so one item can answer
 * differently per group, and removal goes through an optional ICommand.
 */
using System.Windows;
using System.Windows.Input;

namespace ModelsSharedProject.DataModels.Interfaces
{
    public interface INestableViewModel
	{
		string GetImageIcon(string groupName);
		string GetTitle(string groupName);
		object? GetDateSubPart(string groupName, string subPartName);
		bool IsCalendarItem(string groupName);
        bool IsDeletableItem(string groupName);
        ICommand? RemoveItemCommand { get; set; }
		bool? IsActive { get; set; }
        bool UnseenModel { get; set; }
    }
}
