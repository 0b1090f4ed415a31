using System.ComponentModel.DataAnnotations;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.DataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a driver in the application.
	/// </summary>
	public class Driver : Object
	{
		private User user;

		/// <summary>
		/// Gets or sets the user ID associated with the driver.
		/// </summary>
		[Required]
		public int UserId { get; set; }

		/// <summary>
		/// Gets or sets the user associated with the driver.
		/// </summary>
		public User User
		{
			get => user;
			set
			{
				user = value;
				OnPropertyChanged(nameof(User));
			}
		}


		/// <summary>
		/// Gets or sets a collection of students associated with the driver.
		/// </summary>
		public virtual ICollection<Student> Students { get; set; }
	}
}
