namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Marks a setting that no options screen shows; it is changed only in the settings file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NoUIOptionAttribute : Attribute
    {
    }
}
