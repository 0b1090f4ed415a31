/*
 * Binds an enum value two-way to a picker that lists the enum's display names. Setting CurrentItem
 * builds the list from its enum type and selects the matching name. Picking an item maps its
 * position back through the shared display-name dictionary to an enum value, which is written to
 * CurrentItem. Each direction compares display names first, so a change echoed back stops there.
 */
using ModelsSharedProject.DataModels.Custom.Enums;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public class CustomEnumPicker : Picker
    {
        #region Bindat Özellikler

        /// <summary>
        /// Defaults to two-way binding so picker selections flow back to the bound enum property.
        /// </summary>
        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create(nameof(CurrentItem), typeof(object), typeof(CustomEnumPicker), null, defaultBindingMode: BindingMode.TwoWay);
        public object CurrentItem { get => GetValue(CurrentItemProperty); set { SetValue(CurrentItemProperty, value); OnPropertyChanged(nameof(CurrentItem)); } }

        #endregion 

        #region Değişkenler

        /// <summary>
        /// Maps each enum value to its display name, filled by Initialize in the same order as the
        /// picker items, which the SelectedIndex lookup relies on.
        /// </summary>
        Dictionary<Enum, string> EnumDisplayNameDictionary = new Dictionary<Enum, string>();

        #endregion 

        #region Overrides

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(CurrentItem))
            {
                if (CurrentItem != null)
                {
                    // The list is built lazily from the runtime type of the first non-null value.
                    if (Items.Count == 0)
                    {
                        Initialize(CurrentItem);
                    }

                    if (SelectedItem.ToString() != EnumDisplayNameDictionary[((Enum)CurrentItem)])
                    {
                        SelectedItem = EnumDisplayNameDictionary[(Enum)CurrentItem];
                    }
                }
            }
            else if (propertyName == nameof(SelectedItem))
            {
                if (SelectedItem != null && CurrentItem != null)
                {
                    if (SelectedItem.ToString() != EnumDisplayNameDictionary[((Enum)CurrentItem)])
                    {
                       // Takes the dictionary entry at the selected position, e.g. index 2 of {A,
                       // B, C} gives C, and writes its key back.
                       var item =  EnumDisplayNameDictionary.Skip(SelectedIndex).Take(1).FirstOrDefault();
                       CurrentItem = item.Key;
                    }
                }
            }
        }

        #endregion

        #region Fonksiyonlar

        /// <summary>
        /// Enum türündeki değişkeni seçici bileşenine aktarır.
        /// </summary>
        /// <param name="currentValue">Enum türünden anlık değer.</param>
        private void Initialize(object currentValue)
        {
            Type enumType = currentValue.GetType();
            int index = -1;
            int val = 0;

            List<dynamic> itemSource = new List<dynamic>();
            EnumDisplayNameDictionary.Clear();

            // Distinct drops enum members that share an underlying value, so each value is listed
            // once.
            foreach (Enum enumValue in Enum.GetValues(enumType).Cast<Enum>().Distinct())
            {
                string displayName = enumValue.GetDisplayNameFromEnumValue();
                string currentDisplayName = ((Enum)currentValue).GetDisplayNameFromEnumValue();
                
                EnumDisplayNameDictionary.Add(enumValue, displayName);

                // Display names are compared, so for current value B in {A, B, C} index becomes 1.
                if (displayName == currentDisplayName) index = val;

                itemSource.Add(displayName);
                val += 1;   
            }

            ItemsSource = itemSource;

            if (currentValue != null)
            {
                SelectedIndex = index;
            }
            else
            {
                SelectedIndex = 0;
            }
        }

        #endregion
    }
}
