/*
 * Presents a list of T to Windows Forms data binding, with sorting by a property descriptor and
 * filtering by a predicate. Items enter only through Add, and the list reports itself as
 * read-only. Sorting replaces the backing list with a reordered copy. Filtering builds a separate
 * filtered list, which reads, counts and enumeration use instead whenever it exists. Every change
 * to the items, the sort or the filter ends in a Reset notification rather than per-item events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class FilterSortableBindingList<T> : IBindingList, IList, ICollection, IEnumerable, IRaiseItemChangedEvents,
        ITypedList
    {
        /// <summary>
        /// All reads go through here. When a filter has produced _filtered, it hides _items
        /// entirely, so Count, the indexer and enumeration all work on filtered positions.
        /// </summary>
        private List<T> GetItems()
        {
            return _filtered ?? _items;
        }

        public bool IsSorted { get; private set; }
        public PropertyDescriptor SortProperty { get; private set; }
        public ListSortDirection SortDirection { get; private set; }
        /// <summary>
        /// _filtered is null while no filter is applied; otherwise it is a snapshot rebuilt on each
        /// UpdateFilterAndSort.
        /// </summary>
        private List<T> _filtered;
        private Func<T, bool> _filterPredicate;

        public FilterSortableBindingList()
        {
            // Only browsable properties of T are exposed to binding, and they are sorted by name
            // so bound columns come in a stable order.
            var sdc = TypeDescriptor.GetProperties(typeof(T), new[] {new BrowsableAttribute(true)});
            _properties = sdc.Sort();
        }

        private readonly PropertyDescriptorCollection _properties;

        public event ListChangedEventHandler ListChanged;

        public IEnumerator GetEnumerator()
        {
            return GetItems().GetEnumerator();
        }

        public int Count => GetItems().Count;

        public object this[int index]
        {
            get { return GetItems()[index]; }
            set { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Returns the count of all unfiltered items after the add, not a position in the view. For
        /// example, adding a third item while a filter keeps only one still returns 3.
        /// </summary>
        public int Add(object value)
        {
            lock (SyncRoot)
            {
                _items.Add((T) value);
            }

            // With a sort or filter active, the new item is placed by a full re-sort and
            // re-filter. Otherwise it simply sits at the end and bound views are told to reset.
            if (_filterPredicate != null || SortProperty != null)
            {
                UpdateFilterAndSort();
            }
            else
            {
                OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
            }

            return _items.Count;
        }

        public void ApplySort(PropertyDescriptor prop, ListSortDirection direction)
        {
            SortProperty = prop;
            SortDirection = direction;

            UpdateFilterAndSort();
        }

        public void ApplyFilter(Func<T, bool> filterPredicate)
        {
            _filterPredicate = filterPredicate;
            UpdateFilterAndSort();
        }

        /// <summary>
        /// _filtered is cleared here because UpdateFilterAndSort only rebuilds it when a predicate
        /// exists. Without this step the old filtered list would keep hiding items.
        /// </summary>
        public void RemoveFilter()
        {
            _filterPredicate = null;
            _filtered = null;
            UpdateFilterAndSort();
        }

        private void UpdateFilterAndSort()
        {
            if (SortProperty != null)
            {
                lock (SyncRoot)
                {
                    // OrderBy is stable, so items with equal property values keep their previous
                    // relative order. Values are compared with the default comparer, so the
                    // ordering throws if two of them cannot be compared.
                    _items = SortDirection == ListSortDirection.Ascending
                        ? _items.OrderBy(i => SortProperty.GetValue(i)).ToList()
                        : _items.OrderByDescending(i => SortProperty.GetValue(i)).ToList();
                }

                IsSorted = true;
            }

            if (_filterPredicate != null)
            {
                // The filter runs over the freshly sorted items, so the filtered view keeps the
                // sort order.
                _filtered = _items.Where(_filterPredicate).ToList();
            }

            // A Reset with index -1 tells bound controls to reread the whole list.
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        public bool Contains(object value)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public int IndexOf(object value)
        {
            throw new NotImplementedException();
        }

        public void Insert(int index, object value)
        {
            throw new NotImplementedException();
        }

        public void Remove(object value)
        {
            throw new NotImplementedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotImplementedException();
        }

        public void AddIndex(PropertyDescriptor property)
        {
            throw new NotImplementedException();
        }

        public void RemoveIndex(PropertyDescriptor property)
        {
            throw new NotImplementedException();
        }

        public void RemoveSort()
        {
            throw new NotImplementedException();
        }

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public object AddNew()
        {
            throw new NotImplementedException();
        }

        public int Find(PropertyDescriptor property, object key)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These flags tell binding that the list cannot be edited, added to through the grid or
        /// removed from.
        /// </summary>
        public bool IsReadOnly => true;
        public bool IsFixedSize => false;
        public bool AllowNew => false;
        public bool AllowEdit => false;
        public bool AllowRemove => false;
        public bool SupportsChangeNotification => true;
        public bool SupportsSearching => false;
        public bool SupportsSorting => true;
        public bool RaisesItemChangedEvents => true;
        public bool IsSynchronized => true;
        private List<T> _items = new List<T>();
        public object SyncRoot { get; } = new object();

        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            ListChanged?.Invoke(this, e);
        }

        /// <summary>
        /// With no accessors, binding gets the browsable, name-sorted properties of T. Otherwise it
        /// is asking about a nested list, whose item properties come from the first accessor's
        /// property type.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (listAccessors == null || listAccessors.Length == 0)
            {
                return _properties;
            }

            return ListBindingHelper.GetListItemProperties(listAccessors[0].PropertyType);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            return typeof(T).Name;
        }
    }
}
