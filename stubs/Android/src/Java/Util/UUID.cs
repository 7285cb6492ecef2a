// Stand-in for the Android host: java.util.UUID.
namespace Java.Util
{
    /// <summary>
    /// Unlike Java, equality here is by reference.
    /// </summary>
    public class UUID : Java.Lang.Object
    {
        private readonly Guid value;

        private UUID(Guid value)
        {
            this.value = value;
        }

        public static UUID RandomUUID() => new UUID(Guid.NewGuid());

        public override string ToString() => value.ToString();
    }
}
