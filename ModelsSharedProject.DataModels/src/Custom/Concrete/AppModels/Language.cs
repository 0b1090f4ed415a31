using Newtonsoft.Json;
using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaticDataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Represents a language with associated books.
	/// </summary>
	public class Language : Object
	{
		/// <summary>
		/// Gets or sets the name of the language.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets a collection of associated books.
		/// </summary>
		public virtual ICollection<Book> Books { get; set; }
	}
}
