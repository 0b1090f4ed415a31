/*
 * Builds a tree of header nodes by grouping the items on one property per level, as named in order
 * by propertyList. When no properties remain, a node just holds its items in FinalCollection. Each
 * child's header data, meaning title, icon, date parts and flags, comes from the first item in its
 * group. LeafTapped events from children are raised again on the parent, so a listener on the root
 * hears taps from any depth. RemoveItemCommand and RecursivelyFlattenCollection walk the same
 * tree.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using TalvoTec.Custom.AccountTemplates.Models;
using ModelsSharedProject.DataModels.Interfaces;
using ModelsSharedProject.DataModels.ViewModels;

namespace TalvoTec.Custom.ViewModels
{
    public class NestedPropData
    {
        public string Name { get; set; }
        public string Heading { get; set; }
    }

    public class NestedCollectionViewModel : BaseInfoViewModel
    {
        private int _depthLevel;
        private bool _IsSubCollectionVisible;
        private bool _IsCalendarEnabled;
        private bool _IsDeletable;

        private string _Day;
        private string _Month;
        private string _Year;
        private DateTime? _DateTime;

        public bool IsSubCollectionVisible
        {
            get => _IsSubCollectionVisible;
            set
            {
                _IsSubCollectionVisible = value;
                OnPropertyChanged(nameof(IsSubCollectionVisible));
            }
        }

        /// <summary>
        /// Filled only on nodes built with an empty propertyList; these are the tree's leaves.
        /// </summary>
        public ObservableCollection<INestableViewModel> FinalCollection { get; set; } =
            new ObservableCollection<INestableViewModel>();

        public ObservableCollection<NestedCollectionViewModel> SubCollection { get; set; } =
            new ObservableCollection<NestedCollectionViewModel>();

        /// <summary>
        /// Set only on non-leaf nodes, because leaves return before the assignment.
        /// </summary>
        private ObservableCollection<NestedCollectionViewModel> ParentCollection { get; set; }

        public string SubCollectionTotalsTitle { get; set; }
        public string Title { get; set; }
        public string ImageIcon { get; set; }

        public bool IsCalendarEnabled
        {
            get => _IsCalendarEnabled;
            set
            {
                _IsCalendarEnabled = value;
                OnPropertyChanged(nameof(IsCalendarEnabled));
            }
        }

        public bool IsDeletable
        {
            get => _IsDeletable;
            set
            {
                _IsDeletable = value;
                OnPropertyChanged(nameof(IsDeletable));
            }
        }

        public string Day
        {
            get => _Day;
            set
            {
                _Day = value;
                OnPropertyChanged(nameof(Day));
            }
        }

        public string Month
        {
            get => _Month;
            set
            {
                _Month = value;
                OnPropertyChanged(nameof(Month));
            }
        }

        public string Year
        {
            get => _Year;
            set
            {
                _Year = value;
                OnPropertyChanged(nameof(Year));
            }
        }

        public DateTime? DateTime
        {
            get => _DateTime;
            set
            {
                _DateTime = value;
                OnPropertyChanged(nameof(DateTime));
            }
        }

        public ICommand RemoveItemCommand { get; set; }
        public int ItemCount => SubCollection.Count;
        public ICommand HeaderTappedCommand { get; set; }
        public ICommand LeafTappedCommand { get; set; }
        public event EventHandler? LeafTapped;

        public NestedCollectionViewModel(
            List<INestableViewModel> items,
            List<NestedPropData> propertyList,
            ObservableCollection<NestedCollectionViewModel> parentCollection,
            string _Title,
            string _ImageIcon,
            string _Day,
            string _Month,
            string _Year,
            DateTime? _dateTime,
            bool _IsCalendarEnabled,
            bool _IsDeletable,
            bool _UnseenModel,
            bool showRootItemCount)
        {
            HeaderTappedCommand = new Command(() =>
            {
                IsSubCollectionVisible = !IsSubCollectionVisible;
            });
            LeafTappedCommand = new Command(() =>
            {
                // Fires only for nodes with children and passes that SubCollection as the sender.
                if (LeafTapped != null && SubCollection.Count > 0)
                    LeafTapped.Invoke(SubCollection, null);
            });
            RemoveItemCommand = new Command(() =>
            {
                RunCommandRecursively(nameof(RemoveItemCommand));
                if (ParentCollection != null)
                    ParentCollection.Remove(this);
            });

            // With no items the node stays empty, and only its commands are set.
            if (items.Count == 0)
                return;

            // Leaf level: the items are kept and the method returns before the header fields and
            // ParentCollection are assigned.
            if (propertyList.Count == 0)
            {
                foreach (var finalItem in items)
                    FinalCollection.Add(finalItem);
                return;
            }

            ParentCollection = parentCollection;
            ImageIcon = _ImageIcon;
            Title = _Title;
            Day = _Day;
            Month = _Month;
            Year = _Year;
            DateTime = _dateTime; // Set DateTime
            IsCalendarEnabled = _IsCalendarEnabled;
            IsDeletable = _IsDeletable;
            UnseenModel = _UnseenModel;

            var prop = propertyList[0];
            var _item = prop.Name;
            // The property is looked up on the runtime type of the first item and then read from
            // every item in the list.
            var prop2 = items[0].GetType().GetProperty(_item);

            // Example: items A(Class=1,Subject=M), B(Class=1,Subject=E) and C(Class=2,Subject=M)
            // with propertyList [Class, Subject]. This gives a Class 1 node holding A and B and a
            // Class 2 node holding C. Each of those splits by Subject into leaves. Groups keep the
            // order in which their keys first appear.
            foreach (var grp in items.GroupBy(x => prop2.GetValue(x)).ToList())
            {
                var _temp = grp.ToList();
                var _ImageIcon2 = _temp[0].GetImageIcon(_item);
                var _Title2 = _temp[0].GetTitle(_item);
                var _Day2 = (string)(object)_temp[0].GetDateSubPart(_item, "Day");
                var _Month2 = (string)(object)_temp[0].GetDateSubPart(_item, "Month");
                var _Year2 = (string)(object)_temp[0].GetDateSubPart(_item, "Year");
                var _DateTime2 = (System.DateTime?)(object)_temp[0].GetDateSubPart(_item, "DateTime"); // Get DateTime for subcollection
                var _IsCalendarEnabled2 = _temp[0].IsCalendarItem(_item);
                var _IsDeletable2 = _temp[0].IsDeletableItem(_item);
                var _UnseenModel2 = _temp[0].UnseenModel;
                // The child gets the remaining properties and this node's SubCollection as its
                // parent list, so its RemoveItemCommand can remove itself from here.
                SubCollection.Add(new NestedCollectionViewModel(
                    _temp,
                    propertyList.Skip(1).ToList(),
                    SubCollection,
                    _Title2,
                    _ImageIcon2,
                    _Day2,
                    _Month2,
                    _Year2,
                    _DateTime2,
                    _IsCalendarEnabled2,
                    _IsDeletable2,
                    _UnseenModel2,
                    showRootItemCount
                ));

                // This applies only at a node given no parent collection and only when a next
                // level exists. For example, the Class 1 node above becomes "2 - Subject(s)",
                // counting its own children.
                if (showRootItemCount && ParentCollection == null && propertyList.Count > 1)
                {
                    var lastItem = SubCollection.Last();
                    lastItem.Title =
                        lastItem.SubCollection.Count.ToString() + " - " + propertyList[1].Heading + "(s)";
                }
            }

            // Subscribing after the loop wires every child once. Events are forwarded with the
            // tapped node's SubCollection as sender.
            foreach (var item in SubCollection)
                item.LeafTapped += SubItem_LeafTapped;
        }

        private void SubItem_LeafTapped(object sender, EventArgs e)
        {
            if (LeafTapped != null)
                LeafTapped(sender, e);
        }

        /// <summary>
        /// Descends through children that have children. At each childless child it executes
        /// RemoveItemCommand on every final item. The node's own FinalCollection is never visited.
        /// </summary>
        private void RunCommandRecursively(string command)
        {
            foreach (var item in SubCollection)
            {
                if (item.SubCollection.Count != 0)
                    item.RunCommandRecursively(command);
                else
                {
                    foreach (var finalItem in item.FinalCollection)
                    {
                        if (command == nameof(RemoveItemCommand))
                            finalItem.RemoveItemCommand.Execute(finalItem);
                    }
                }
            }
        }

        /// <summary>
        /// For the example tree the output is Class 1, A, B, Class 2, C. Nodes with children are
        /// added ahead of their contents, while childless nodes contribute only their items and
        /// never themselves.
        /// </summary>
        public void RecursivelyFlattenCollection(ObservableCollection<object> FlattenedCollection)
        {
            foreach (var item in SubCollection)
            {
                if (item.SubCollection.Count != 0)
                {
                    FlattenedCollection.Add(item);
                    item.RecursivelyFlattenCollection(FlattenedCollection);
                }
                else
                {
                    foreach (var finalItem in item.FinalCollection)
                        FlattenedCollection.Add(finalItem);
                }
            }
        }
    }
}
