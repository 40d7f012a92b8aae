/*
 * Makes a BindingList sortable when bound to a grid: ApplySortCore sorts the underlying list with
 * a comparer that reads the chosen property by reflection, then records the sort state and raises
 * a Reset so bound controls redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace SDRSharp.BasebandRecorder
{
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool _isSorted;
        private PropertyDescriptor _sortProperty;
        private ListSortDirection _sortDirection;

        protected override bool IsSortedCore
        {
            get { return _isSorted; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return _sortDirection; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return _sortProperty; }
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        public SortableBindingList()
          : base()
        {
        }

        protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
        {
            // The default BindingList keeps its items in a List<T>, which this cast relies on so
            // it can sort in place.
            List<T> items = (List<T>)this.Items;

            if (items == null)
            {
                _isSorted = false;
            }
            else
            {
                items.Sort(new SortableBindingListComparer<T>(property.Name, direction));
                _isSorted = true;
            }

            _sortProperty = property;
            _sortDirection = direction;

            // Reset with index -1 tells bound controls to reload everything, because every item
            // may have moved.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }
    }

    public class SortableBindingListComparer<T> : IComparer<T>
    {
        private PropertyInfo _sortProperty;
        private ListSortDirection _sortDirection;

        public SortableBindingListComparer(string sortProperty, ListSortDirection sortDirection)
        {
            _sortProperty = typeof(T).GetProperty(sortProperty);
            _sortDirection = sortDirection;
        }

        /// <summary>
        /// Both property values are cast to IComparable. Descending order is obtained by swapping
        /// the operands rather than negating the result.
        /// </summary>
        public int Compare(T x, T y)
        {
            IComparable obj1 = (IComparable)_sortProperty.GetValue(x, null);
            IComparable obj2 = (IComparable)_sortProperty.GetValue(y, null);

            if (_sortDirection == ListSortDirection.Ascending)
            {
                return obj1.CompareTo(obj2);
            }

            return obj2.CompareTo(obj1);
        }
    }
}
