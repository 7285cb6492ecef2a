namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// A session add-on shipped with the application but offered only on demand (the user turns
    /// it on); it drives an application installed outside it.
    /// </summary>
    public abstract class BaseSessionAddOnOptional : BaseSessionAddOn
    {
    }
}
