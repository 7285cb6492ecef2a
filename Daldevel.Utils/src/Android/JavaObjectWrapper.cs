using Java.Lang;
using Object = Java.Lang.Object;

namespace Daldevel.Utils.Android
{
    /// <summary>
    /// Enables passing Objects between non static Fragments, usually via Bundles
    /// </summary>
    public class JavaObjectWrapper<T> : Object
    {
        /// <summary>
        /// Nothing here prevents the wrapped value from being null.
        /// </summary>
        public T? obj { get; set; }

        /// <summary>
        /// Gets the object contained in a JavaObjectWrapper.
        /// </summary>
        /// <param name="javaObject">The JavaObjectWrapper instance.</param>
        /// <returns>The object contained in the JavaObjectWrapper.</returns>
        public static T? GetWrappedObject(Object javaObject)
        {
            // Returns default if the object is null or is a wrapper of a different T.
            if ((javaObject as JavaObjectWrapper<T>) is not { } objectWrapper)
            {
                return default;
            }

            return objectWrapper.obj;
        }

        public override string ToString()
        {
            // Throws when obj is null.
            return obj.ToString();
        }

    }
}
