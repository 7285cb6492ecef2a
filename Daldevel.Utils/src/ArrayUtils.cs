namespace Daldevel.Utils
{
    /// <summary>
    /// Array and sequence helpers; each can be called as ArrayUtils.X(items) or as items.X().
    /// </summary>
    public static class ArrayUtils
    {
        /// <summary>
        /// True when both arrays hold equal items in the same order; two nulls are equal, a null
        /// and an array are not.
        /// </summary>
        public static bool AreEqual<T>(T[] first, T[] second)
        {
            if (first == null || second == null)
            {
                return first == second;
            }

            return first.SequenceEqual(second);
        }

        /// <summary>
        /// True when the sequence holds no item. A null sequence throws.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
            return !items.Any();
        }

        /// <summary>
        /// True for a null sequence or one holding no item.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        /// <summary>
        /// The sequence itself, or an empty one in place of null.
        /// </summary>
        public static IEnumerable<T> OrEmpty<T>(this IEnumerable<T> items)
        {
            return items ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Removes every item that matches; returns how many were removed.
        /// </summary>
        public static int Remove<T>(this List<T> items, Func<T, bool> match)
        {
            return items.RemoveAll(item => match(item));
        }

        /// <summary>
        /// An array holding only the given item.
        /// </summary>
        public static T[] ToSingleArray<T>(this T item)
        {
            return new[] { item };
        }
    }
}
