/*
 * Keeps a full list of items and a separate copy holding one page of them. The constructors store
 * the list and the page size, start at page 1 and build that page. Setting AllObjects,
 * EntriesPerPage or CurrentPageNumber does not rebuild the page; the caller must call
 * SetCurrentPageItems afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace P1Commons.Collections
{
    /// <summary>
    /// All objects with a page of them: CurrentPageItems holds page CurrentPageNumber (from 1)
    /// of EntriesPerPage items; with no page size every object is on one page.
    /// </summary>
    public class PageableCollection<T>
    {
        /// <summary>
        /// The items are copied into a new ObservableCollection; the other constructor keeps the
        /// instance it is given.
        /// </summary>
        public PageableCollection(IEnumerable<T> allObjects, int? entriesPerPage = null)
            : this(new ObservableCollection<T>(allObjects), entriesPerPage)
        {
        }

        public PageableCollection(ObservableCollection<T> allObjects, int? entriesPerPage = null)
        {
            AllObjects = allObjects;
            EntriesPerPage = entriesPerPage;
            CurrentPageNumber = 1;
            SetCurrentPageItems();
        }

        public ObservableCollection<T> AllObjects { get; set; }

        public int? EntriesPerPage { get; set; }

        public int CurrentPageNumber { get; set; }

        public ObservableCollection<T> CurrentPageItems { get; private set; }

        public void SetCurrentPageItems()
        {
            if (EntriesPerPage == null || EntriesPerPage.Value <= 0)
            {
                // A null, zero or negative page size puts every item on the one page, as a copy of
                // AllObjects.
                CurrentPageItems = new ObservableCollection<T>(AllObjects);
                return;
            }
            int size = EntriesPerPage.Value;
            // Page 3 with 10 per page skips 20 items and takes up to 10. Page 0 or below counts as
            // page 1, and a page past the end gives an empty list.
            CurrentPageItems = new ObservableCollection<T>(AllObjects.Skip((Math.Max(CurrentPageNumber, 1) - 1) * size).Take(size));
        }
    }
}
