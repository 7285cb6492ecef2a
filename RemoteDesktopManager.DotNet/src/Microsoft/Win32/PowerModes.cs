namespace Microsoft.Win32
{
    /// <summary>
    /// The power mode that a <see cref="PowerModeChangedEventArgs"/> reports.
    /// </summary>
    public enum PowerModes
    {
        Resume = 1,
        StatusChange = 2,
        Suspend = 3,
    }
}
