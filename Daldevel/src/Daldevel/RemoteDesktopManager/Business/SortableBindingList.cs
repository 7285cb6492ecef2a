using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A binding list that a grid can sort by column, and that code can sort or fill in one step.
    /// Sorting reorders the items in place and raises a single reset.
    /// </summary>
    [Serializable]
    public class SortableBindingList<T> : BindingList<T>
    {
        private bool isSorted;
        private ListSortDirection sortDirection;
        private PropertyDescriptor sortProperty;

        public SortableBindingList()
        {
        }

        public SortableBindingList(IEnumerable<T> items)
        {
            AddRange(items);
        }

        protected override bool IsSortedCore => isSorted;

        protected override ListSortDirection SortDirectionCore => sortDirection;

        protected override PropertyDescriptor SortPropertyCore => sortProperty;

        protected override bool SupportsSortingCore => true;

        /// <summary>
        /// Adds the items with one reset at the end instead of one change event per item. A null
        /// sequence adds nothing.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }

            ReplaceItems(Items.Concat(items.ToList()).ToList());
        }

        /// <summary>
        /// Sorts the items in place with the comparison; equal items keep their order.
        /// </summary>
        public void Sort(Comparison<T> comparison)
        {
            ReplaceItems(Items.OrderBy(i => i, Comparer<T>.Create(comparison)).ToList());
        }

        /// <summary>
        /// Sorts the items in place with the default comparer of T.
        /// </summary>
        public void Sort()
        {
            Sort(Comparer<T>.Default.Compare);
        }

        public T[] ToArray()
        {
            return Items.ToArray();
        }

        protected override void ApplySortCore(PropertyDescriptor prop, ListSortDirection direction)
        {
            var ordered = direction == ListSortDirection.Ascending
                ? Items.OrderBy(i => prop.GetValue(i), Comparer<object>.Default)
                : Items.OrderByDescending(i => prop.GetValue(i), Comparer<object>.Default);

            ReplaceItems(ordered.ToList());

            sortProperty = prop;
            sortDirection = direction;
            isSorted = true;
        }

        protected override void RemoveSortCore()
        {
            isSorted = false;
            sortProperty = null;
        }

        private void ReplaceItems(List<T> items)
        {
            var raise = RaiseListChangedEvents;
            RaiseListChangedEvents = false;

            try
            {
                ClearItems();

                foreach (var item in items)
                {
                    Add(item);
                }
            }
            finally
            {
                RaiseListChangedEvents = raise;
            }

            ResetBindings();
        }
    }

    public static class SortableBindingListExtensions
    {
        public static SortableBindingList<T> ToSortableBindingList<T>(this IEnumerable<T> items)
        {
            return new SortableBindingList<T>(items);
        }
    }
}
