namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The view in which an add-on's entry settings are edited; the mobile host gives none, so
    /// add-ons return null (or refuse) when asked for one.
    /// </summary>
    public interface ISessionEditorUserControl
    {
    }
}
