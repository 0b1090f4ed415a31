using Object = ModelsSharedProject.DataModels.Custom.Abstract.StaticDataBaseModel;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels
{
	/// <summary>
	/// Encapsulates properties and relationships for managing subject information.
	/// </summary>
	public class Subject : Object
	{
		/// <summary>
		/// Gets or sets the name of the subject.
		/// </summary>
		private string name;
		/// <summary>
		/// Notifies on change, like the other editable subject fields.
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
		/// Gets or sets the shortened name of the subject.
		/// </summary>
		private string shortName;
		public string ShortName
		{
			get => shortName;
			set
			{
				shortName = value;
				OnPropertyChanged(nameof(ShortName));
			}
		}

		/// <summary>
		/// Gets or sets a collection of books associated with the subject.
		/// </summary>
		public virtual ICollection<Book> Books { get; set; }

		/// <summary>
		/// Gets or sets a collection of teacher grade infos.
		/// </summary>
		public virtual ICollection<TeacherGradeInfo> TeacherGradeInfos { get; set; }

		/// <summary>
		/// Gets or sets a collection of class test general categories associated with the subject.
		/// </summary>
		public virtual ICollection<ClassTests.ClassTestGeneralCategory> ClassTestGeneralCategories { get; set; }
	}
}
