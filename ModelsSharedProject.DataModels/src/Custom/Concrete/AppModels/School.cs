using System.ComponentModel.DataAnnotations.Schema;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaticDataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a school, encapsulating properties and relationships for managing school information.
	/// </summary>
	public class School : Object
	{
		/// <summary>
		/// The name of the school.
		/// </summary>
		private string name;

		/// <summary>
		/// Gets or sets the name of the school, notifying of changes to the property.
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
		/// Gets the collection of active branches associated with the school.
		/// </summary>
		[NotMapped]
		public IQueryable<Branch> ActiveBranches => Branches?.Where<Branch>(b => !b.IsDormant)
			?.AsQueryable<Branch>();

		/// <summary>
		/// Gets or sets the collection of branches associated with the school.
		/// </summary>
		public virtual ICollection<Branch> Branches { get; set; }
	}
}
