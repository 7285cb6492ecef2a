/*
 * Generic holder for one settable, possibly null value.
 */
namespace Daldevel.Utils.Android
{
    public class ObjectWrapper<T>
    {
        public T? obj { get; set; }
    }
}
