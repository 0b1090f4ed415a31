/*
 * Contract for view models carrying a selection flag.
 */
namespace ModelsSharedProject.DataModels.Interfaces
{
    public interface ISelectableViewModel
	{
		bool IsSelected { get; set; }
	}
}
