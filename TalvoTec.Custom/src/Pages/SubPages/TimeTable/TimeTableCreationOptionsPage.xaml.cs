/*
 * Shows a page whose data bindings use a timetable-creation view model passed to its constructor.
 * Also holds a nullable start and end time that raise PropertyChanged on every set, even when the
 * value is unchanged.
 */
using TalvoTec.Custom.ViewModels.TimeTable;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TalvoTec.Custom.Pages.SubPages.TimeTable;

public partial class TimeTableCreationOptionsPage : ContentPage
{
	public TimeTableCreationOptionsPage(TimeTableCreationViewModel vm)
	{
		InitializeComponent();
		// Bindings in the page's markup resolve against this injected view model.
		BindingContext = vm;
	}
}

public class SchoolDailyDuration : INotifyPropertyChanged 
{ 

    DateTime? _StartTime; 
   public DateTime? StartTime { 
      get { 
         return _StartTime; 
      } 
      set { 
         _StartTime = value; 
         OnPropertyChanged("StartTime"); 
      } 
   } 
   DateTime? _EndTime; 
   public DateTime? EndTime { 
      get { 
         return _EndTime; 
      } 
      set { 
         _EndTime = value; 
         OnPropertyChanged("EndTime"); 
      } 
   } 

   public event PropertyChangedEventHandler PropertyChanged; 
   /// <summary>
   /// The setters pass their names explicitly, so the CallerMemberName default only fills in for
   /// callers that omit the argument.
   /// </summary>
   protected void OnPropertyChanged([CallerMemberName] string propertyName = "") { 
      if (PropertyChanged != null) { 
         PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); 
      } 
   } 
} 
