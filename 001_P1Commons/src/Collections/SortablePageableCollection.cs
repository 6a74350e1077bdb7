/*
 * Adds reflection-based sorting to the pageable collection. Sort looks up a public property of T
 * by name and rebuilds AllObjects as a new ObservableCollection in the requested order. It then
 * moves back to page one and calls SetCurrentPageItems against the reordered data.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Linq;
using System.Reflection;
using System.Collections.ObjectModel;

namespace P1Commons.Collections
{
    public class SortablePageableCollection<T> : PageableCollection<T>, ISortable
    {
        public SortablePageableCollection(IEnumerable<T> allObjects, int? entriesPerPage= null)
        : base(allObjects, entriesPerPage) {
        }

        public SortablePageableCollection(ObservableCollection<T> allObjects, int? entriesPerPage = null)
        : base(allObjects, entriesPerPage)
        {
        }

        public void Sort(string propertyName, string direction)
        {
            var prop = typeof(T).GetProperty(propertyName);
            // A null or empty direction counts as descending. Any value other than "descending"
            // (compared case-insensitively) sorts ascending, so "asc" and "up" both give ascending
            // order.
            if (String.IsNullOrEmpty(direction) || direction.ToLower() == "descending")
                AllObjects = new ObservableCollection<T>(AllObjects.OrderByDescending(x => prop.GetValue(x, null)));
            else
                AllObjects = new ObservableCollection<T>(AllObjects.OrderBy(x => prop.GetValue(x, null)));
            CurrentPageNumber = 1;
            SetCurrentPageItems();
        }
    }
    public interface ISortable
    {
        void Sort(string propertyName, string direction);
    }
}
