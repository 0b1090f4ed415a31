using System.ComponentModel.DataAnnotations;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaticDataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a publisher with associated books.
	/// </summary>
	public class Publisher : Object
	{
		private string name;


		/// <summary>
		/// Gets or sets the name of the publisher.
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
		/// The address of the publisher
		/// </summary>
		[Required]
		public int? AddressId { get; set; }

		/// <summary>
		/// Gets or sets the address of the publisher.
		/// </summary>
		private Address address;
		public Address Address
		{
			get => address;
			set
			{
				address = value;
				OnPropertyChanged(nameof(Address));
			}
		}

		/// <summary>
		/// Gets or sets a collection of associated books.
		/// </summary>
		public virtual ICollection<Book> Books { get; set; }
	}
}
