namespace Daldevel.RemoteDesktopManager
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// True for a null array or one with no item.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this T[] items)
        {
            return items == null || items.Length == 0;
        }
    }
}
