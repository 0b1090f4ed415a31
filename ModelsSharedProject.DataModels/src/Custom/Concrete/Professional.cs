/*
 * Holds a professional's advertised profile as an entity, with data-annotation attributes for
 * keys, validation and display. Setting Rate, Rating or YearsOfExperience raises PropertyChanged
 * so bound views refresh. IsModelValid adds a completeness check of its own.
 */
using ModelsSharedProject.DataModels.Custom.Enums;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.CompilerServices;


namespace ModelsSharedProject.DataModels.Custom.Concrete;

public class Professional : INotifyPropertyChanged
{
    /// <summary>
    /// Id is both the key and the foreign key to User, so a professional shares its key with one
    /// user row.
    /// </summary>
    [Key]
    [ForeignKey("User")]
    public int Id { get; set; }
    public AdStatus AdvertStatus {  get; set; } 
    private double? rate;
    [DataType(DataType.Currency)]
    public double? Rate
    {
        get { return rate; }
        set
        {
            rate = value;
            OnPropertyChanged(nameof(Rate));
        }
    }
    private double? _Rating;
   
    public double? Rating
    {
        get { return _Rating; }
        set { _Rating = value; OnPropertyChanged(nameof(Rating)); }
    }

    private string _PersonalPictureSavePath;

    /// <summary>
    /// Neither picture path setter raises PropertyChanged.
    /// </summary>
    public string PersonalPictureSavePath
    {
        get { return _PersonalPictureSavePath; }
        set { _PersonalPictureSavePath = value; }
    }

    private string _IDPictureSavePath;

    public string IDPictureSavePath
    {
        get { return _IDPictureSavePath; }
        set { _IDPictureSavePath = value; }
    }

    private double? _YearsOfExperience;

    [Display(Name = "Years Of Experience")]
    public double? YearsOfExperience
    {
        get { return _YearsOfExperience; }
        set { _YearsOfExperience = value; OnPropertyChanged(nameof(YearsOfExperience)); }
    }
    [Required]
    [Display(Name ="ID Number")]
    public string SecurityNumber { get; set; }
    public virtual ICollection<Expertise> Expertises { get; set;}
  
    public virtual ICollection<Favourite> Favourites { get; set; }
    public virtual ICollection<WorkExample> WorkExamples { get; set;}
    public virtual ICollection<Session> Sessions { get; set; }
    [Display(Name ="Qualifications")]
    public virtual ICollection<AcquiredQualification> AcquiredQualifications { get; set; } 

  
    /// <summary>
    /// Required cannot flag a missing int, which defaults to zero; IsModelValid rejects zero
    /// instead.
    /// </summary>
    [Required]
    public int UserId { get; set; }
 
    public virtual User User { get; set; }

    [Required]
    public virtual List<string> ProfessionIds { get; set; }
 
    public virtual ICollection<Profession> Professions { get; set; }
    /// <summary>
    /// True only when ProfessionIds, AcquiredQualifications and SecurityNumber are non-null, UserId
    /// is non-zero and Rate and YearsOfExperience have values; an empty ProfessionIds list still
    /// passes, and Rating is not checked.
    /// </summary>
    public bool IsModelValid()
    {
        return this.ProfessionIds != null && this.UserId != 0 && this.AcquiredQualifications != null
             && this.SecurityNumber != null && this.Rate.HasValue && this.YearsOfExperience.HasValue;
    }


    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Does nothing when no handler is attached; called from a property setter without an argument,
    /// CallerMemberName supplies that property's name.
    /// </summary>
    public void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
