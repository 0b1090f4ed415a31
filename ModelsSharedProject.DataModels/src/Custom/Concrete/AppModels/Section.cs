using System.ComponentModel.DataAnnotations;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaticDataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a section, encapsulating properties and relationships for managing section information.
	/// </summary>
	public class Section : Object
	{
		/// <summary>
		/// The name of the section.
		/// </summary>
		private string name;

		/// <summary>
		/// Gets or sets the name of the section, notifying of changes to the property.
		/// </summary>
		public string Name
		{
			get => name;
			set
			{
				name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		/// <summary>
		/// Gets or sets the collection of grades associated with this section.
		/// </summary>
		public virtual ICollection<Grade> Grades { get; set; }
	}
}
