/*
 * IsOnUIThread compares the current managed thread id with UIThreadID, which must be set
 * beforehand.
 */
namespace Daldevel.Utils.Android
{
    public static class ThreadUtils
    {
        public static bool IsOnUIThread => Environment.CurrentManagedThreadId == UIThreadID;

        public static int UIThreadID { private get; set; }
    }
}
