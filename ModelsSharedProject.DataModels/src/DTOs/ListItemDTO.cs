/*
 * Selectable, nestable list item that extends the named item with an image URL, a three-state
 * IsActive flag, a remove command and a selection event. The ISelectableViewModel methods return
 * fixed defaults, and because they are virtual, subclasses can override them.
 */
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.ViewModels;
using System;
using System.Windows.Input;

namespace ModelsSharedProject.DataModels.DTOs
{
    public class ListItemDTO : BasicItemDTO, ISelectableViewModel, INestableViewModel
    {
        public event EventHandler<bool> IsSelectedChanged;

        bool? isActive;
        bool isSelected;

        #region Properties

        public ICommand RemoveItemCommand { get; set; }

        public bool? IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        public string ImageURL { get; set; }
        /// <summary>
        /// IsSelectedChanged fires only on a false-to-true change, and it fires before
        /// OnPropertyChanged. Deselecting, or setting true when already true, raises no event,
        /// though every assignment still calls OnPropertyChanged.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                bool prev = isSelected;
                isSelected = value;

                if (!prev)
                {
                    if (value)
                        IsSelectedChanged?.Invoke(this, true);
                }

                OnPropertyChanged(nameof(IsSelected));
            }
        }
        #endregion

        #region ISelectableViewModel Implementation
        /// <summary>
        /// Each method in this region ignores groupName and subPartName: the icon is ImageURL, the
        /// title is Name, the date part is null, and the item is neither a calendar item nor
        /// deletable.
        /// </summary>
        public virtual string GetImageIcon(string groupName)
        {
            return ImageURL;
        }

        public virtual string GetTitle(string groupName)
        {
            return Name;
        }

        public virtual object GetDateSubPart(string groupName, string subPartName)
        {
            return null;
        }

        public virtual bool IsCalendarItem(string groupName)
        {
            return false;
        }

        public virtual bool IsDeletableItem(string groupName)
        {
            return false;
        }
        #endregion
    }
}
