namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Name under which a service member is called over JSON-RPC, when it differs from the C# name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class JsonRpcNameAttribute : Attribute
    {
        public JsonRpcNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
