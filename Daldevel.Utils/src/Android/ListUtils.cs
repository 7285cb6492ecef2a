/*
 * Adds a binary-search insertion helper for lists already sorted by the given comparison.
 */
namespace Daldevel.Utils.Android
{
    public static class ListUtils
    {
        public static void InsertIntoSortedList<T>(this IList<T> list, T value, Comparison<T> comparison)
        {
            int i = 0, j = list.Count;

            while (j > i)
            {
                int range = j - i;
                int pivot = i + range / 2;

                T current = list[pivot];
                int result = comparison(value, current);

                if (result == 0)
                {
                    // On finding an equal element, the new value goes just before it.
                    list.Insert(pivot, value);

                    return;
                }

                if (result > 0)
                {
                    i = pivot + 1;
                }
                else
                {
                    j = pivot;
                }
            }

            // Inserting 4 into [1, 3, 5]: pivot 3 moves i to 2, pivot 5 moves j to 2, so 4 lands
            // at index 2.
            list.Insert(i, value);
        }
    }
}
