/*
 * Shows a calendar-style date tile: the Day and Month bindable properties are copied into two
 * labels, and DateTime sets the colour of the top rounded rectangle by comparing it with the
 * current time. Updates arrive either through the property setters or through the
 * OnPropertyChanged override. Bindings call SetValue without passing through these setters, so the
 * override is what keeps the labels and colour current in that case. Year and
 * AttachedListAppViewModel are stored and raise change notification but drive no visuals here.
 */
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.ViewModels;
using System.Runtime.CompilerServices;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public partial class CustomCalendarView : ContentView
    {
        public static readonly BindableProperty AttachedListAppViewModelProperty = BindableProperty.Create(nameof(AttachedListAppViewModel), typeof(ModelsSharedProject.DataModels.ViewModels.BaseInfoViewModel), typeof(CustomGrid));
        public ModelsSharedProject.DataModels.ViewModels.BaseInfoViewModel AttachedListAppViewModel
        {
            get => (ModelsSharedProject.DataModels.ViewModels.BaseInfoViewModel)GetValue(AttachedListAppViewModelProperty);
            set
            {
                SetValue(AttachedListAppViewModelProperty, value);
                OnPropertyChanged(nameof(AttachedListAppViewModel));
            }
        }

        /// <summary>
        /// Day is copied into DayLabel both in this setter and in OnPropertyChanged, so the label
        /// follows direct assignment as well as binding.
        /// </summary>
        public static BindableProperty DayProperty = BindableProperty.Create(nameof(Day), typeof(string), typeof(CustomCalendarView));

        public string Day
        {
            get => (string)GetValue(DayProperty);
            set
            {
                SetValue(DayProperty, value);
                DayLabel.Text = Day;
                OnPropertyChanged(nameof(Day));
            }
        }

        public static BindableProperty MonthProperty = BindableProperty.Create(nameof(Month), typeof(string), typeof(CustomCalendarView));
        public string Month
        {
            get => (string)GetValue(MonthProperty);
            set
            {
                SetValue(MonthProperty, value);
                MonthLabel.Text = Month;
                OnPropertyChanged(nameof(Month));
            }
        }

        /// <summary>
        /// Year is stored only; no label or colour depends on it.
        /// </summary>
        public static BindableProperty YearProperty = BindableProperty.Create(nameof(Year), typeof(string), typeof(CustomCalendarView));
        public string Year
        {
            get => (string)GetValue(YearProperty);
            set
            {
                SetValue(YearProperty, value);
                OnPropertyChanged(nameof(Year));
            }
        }

        public static BindableProperty DateTimeProperty = BindableProperty.Create(nameof(DateTime), typeof(DateTime), typeof(CustomCalendarView));
        public DateTime DateTime
        {
            get => (DateTime)GetValue(DateTimeProperty);
            set
            {
                SetValue(DateTimeProperty, value);
                OnPropertyChanged(nameof(DateTime));
            }
        }

        /// <summary>
        /// Chooses the fill by case. An unset value (DateTime.MinValue, the default) changes only
        /// the fill and leaves the corner radius as it was. Any later moment than now, even later
        /// today, gets the future fill. For example, today at 23:00 checked at 10:00 takes that
        /// branch. Today at or before now gets the today fill, and past dates reuse the unset fill.
        /// </summary>
        private void SetCalendarColor()
        {
            var value = this.DateTime;
            if (value == DateTime.MinValue)
            {
                TopRoundRectangle.Fill = Color.FromRgba("#29BE29FF");
            }
            else
            {
                DateTime todayDate = DateTime.Now;
                if (value > todayDate)
                {
                    TopRoundRectangle.CornerRadius = new CornerRadius(10, 10, 0, 0);
                    TopRoundRectangle.Fill = Color.FromRgba("#0E67F1FF");
                }
                else
                {
                    // Comparing DayOfYear together with Year matches the calendar day regardless
                    // of time of day; DayOfYear alone would match the same date in other years.
                    if (value.DayOfYear == todayDate.DayOfYear && value.Year == todayDate.Year)
                    {
                        TopRoundRectangle.CornerRadius = new CornerRadius(10, 10, 0, 0);
                        TopRoundRectangle.Fill = Color.FromRgba("#BD0F0FFF");
                    }
                    else
                    {
                        TopRoundRectangle.CornerRadius = new CornerRadius(10, 10, 0, 0);
                        TopRoundRectangle.Fill = Color.FromRgba("#29BE29FF");
                    }
                }
            }
        }

        /// <summary>
        /// SetValue on a bindable property raises this with the property name, so binding-driven
        /// changes reach the labels and colour here.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Day))
            {
                DayLabel.Text = Day;
            }
            if (propertyName == nameof(Month))
            {
                MonthLabel.Text = Month;
            }
            if(propertyName == nameof(DateTime))
            {
                SetCalendarColor();
            }
        }

        public CustomCalendarView()
        {
            InitializeComponent();
        }
    }
}
