/*
 * Defines a book entity. Its title, unit price, type, and related author, subject, publisher and
 * language raise OnPropertyChanged when set, while the image link, description and nullable
 * foreign-key ids are plain properties. The static GetPurchasableItemType turns a BookType into
 * the eCommerce PurchasableItemType, and Grades links the book to grades.
 */
using ModelsSharedProject.DataModels.Custom.Abstract;
using ModelsSharedProject.DataModels.Custom.Concrete.eCommerce;

namespace ModelsSharedProject.DataModels.Custom.Concrete.AppModels;
public class Book : StaticDataBaseModel
{
	private string title;

	public string Title
	{
		get => title;
		set
		{
			title = value;
			// The field is written before the notification, so handlers that read Title already
			// see the new value.
			OnPropertyChanged(nameof(Title));
		}
	}

	private double? unitPrice;

	public double? UnitPrice
	{
		get => unitPrice;
		set
		{
			unitPrice = value;
			OnPropertyChanged(nameof(UnitPrice));
		}
	}

	public string ImageURL { get; set; }

	public string Description { get; set; }

	private BookType bookType;

	public BookType BookType
	{
		get => bookType;
		set
		{
			bookType = value;
			OnPropertyChanged(nameof(BookType));
		}
	}

	public int? AuthorId { get; set; }

	private Author author;

	public Author Author
	{
		get => author;
		set
		{
			author = value;
			OnPropertyChanged(nameof(Author));
		}
	}

	public int? SubjectId { get; set; }

	private Subject subject;

	public Subject Subject
	{
		get => subject;
		set
		{
			subject = value;
			OnPropertyChanged(nameof(Subject));
		}
	}

	public int? PublisherId { get; set; }

	private Publisher publisher;

	public Publisher Publisher
	{
		get => publisher;
		set
		{
			publisher = value;
			OnPropertyChanged(nameof(Publisher));
		}
	}

	public int? LanguageId { get; set; }
	private Language language;

	public Language Language
	{
		get => language;
		set
		{
			language = value;
			OnPropertyChanged(nameof(Language));
		}
	}

	public static PurchasableItemType GetPurchasableItemType(BookType bookType)
	{
		// Only BookType.Book maps to Book; every other BookType value falls through to WorkBook.
		return bookType switch
		{
			BookType.Book => PurchasableItemType.Book,
			_ => PurchasableItemType.WorkBook,
		};
	}

	public virtual ICollection<Grade> Grades { get; set; }
}
