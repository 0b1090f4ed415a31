/*
 * Filters an ObservableCollection in place using the text typed into an Entry, and keeps an
 * unfiltered copy in originalList as the source for every filter. Changes that other code makes to
 * the shown collection are copied into originalList, except while a filter is running.
 * IsFilteringActive marks that time, so the refresh done by AppHelper.RefreshCollection is not
 * mistaken for real edits. After each refresh, CollectionUpdated is raised with a null sender and
 * null args. Items must implement ISearchableViewModel for text search and ISelectableViewModel
 * for ShowAllOrSelectedItems.
 */
using TalvoTec.Custom.AccountTemplates.Interfaces;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using ModelsSharedProject.DataModels.Custom.Helpers;
using ModelsSharedProject.DataModels.Interfaces;
using System.Collections.ObjectModel;

namespace TalvoTec.Custom.AccountTemplates.Views.Common
{
    public class CustomSearchEntry<T>
    {
        public event EventHandler CollectionUpdated;

        public Entry EntryRef { get; set; }

        public bool IsFilteringActive { get; set; } = false;

        /// <summary>
        /// Full item set from which every filter result is built.
        /// </summary>
        public List<T> originalList { get; set; } = new List<T>();

        private ObservableCollection<T> currentCollection;

        public ObservableCollection<T> CurrentCollection
        {
            get => currentCollection;
            // Subscribes to the assigned collection and puts its current items in front of
            // whatever originalList already holds; originalList is not cleared here.
            set
            {
                currentCollection = value;
                currentCollection.CollectionChanged += CurrentCollection_CollectionChanged;
                if (CurrentCollection.Count > 0)
                {
                    originalList.InsertRange(0, value);
                }
            }
        }

        private void CurrentCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Skipped during a filter refresh, otherwise the items the refresh adds and removes
            // would be added to or dropped from the master list.
            if (!IsFilteringActive)
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (var item in e.NewItems.Cast<T>())
                    {
                        originalList.Add(item);
                    }
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move
                    || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Replace
                    || e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
                {
                    foreach (var item in e.OldItems.Cast<T>())
                    {
                        originalList.Remove(item);
                    }
                }
                else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
                {
                    originalList.Clear();
                }
            }
        }

        public CustomSearchEntry(Entry entry, ObservableCollection<T>
            collection)
        {
            EntryRef = entry;
            EntryRef.TextChanged += CustomSearchEntry_TextChanged;
            CurrentCollection = collection;
        }

        public void ClearSearch()
        {
            EntryRef.Text = null;
        }

        /// <summary>
        /// Setting Text to null and then back raises TextChanged, so the same filter is applied
        /// again to the current originalList.
        /// </summary>
        public void RestoreSearch()
        {
            var text = EntryRef.Text;
            EntryRef.Text = null;
            EntryRef.Text = text;
        }

        /// <summary>
        /// The work is posted to the main thread because it changes a collection that may be bound
        /// to the UI.
        /// </summary>
        private async void CustomSearchEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                IsFilteringActive = true;

                List<T> modifications = null;

                // Matching ignores case because both the tag and the text are lowercased: the text
                // "ma" matches the tag "Math". Empty or null text shows all of originalList again.
                if (!String.IsNullOrEmpty(EntryRef.Text))
                {
                    modifications = originalList.Where
                        (
                            x => (x as ISearchableViewModel)
                            .Tags.Any(t => t.ToLower().Contains(EntryRef.Text?.ToLower()))
                        )
                        .ToList();
                }
                else
                {
                    modifications = originalList;
                }

                await AppHelper.RefreshCollection
                    (CurrentCollection, modifications);

                IsFilteringActive = false;
                if (CollectionUpdated != null)
                {
                    CollectionUpdated(null, null);
                }
            });
        }

        /// <summary>
        /// With showSelected set, only items whose IsSelected is true remain; otherwise a copy of
        /// every item in originalList is shown.
        /// </summary>
        public async void ShowAllOrSelectedItems(bool showSelected)
        {
            IsFilteringActive = true;

            List<T> newList;

            if (showSelected)
            {
                newList = originalList.Where(x => (x as ISelectableViewModel)
                .IsSelected).ToList();
            }
            else
            {
                newList = originalList.ToList();
            }

            await AppHelper.RefreshCollection
                (CurrentCollection, newList);

            IsFilteringActive = false;
            if (CollectionUpdated != null)
            {
                CollectionUpdated(null, null);
            }
        }
    }
}
