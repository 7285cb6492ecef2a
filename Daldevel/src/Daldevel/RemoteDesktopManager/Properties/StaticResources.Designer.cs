using System.Globalization;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Fixed names that are never translated.
    /// Strongly typed access to StaticResources.resx: each property reads its key for
    /// <see cref="Culture"/>, or for the current UI culture when Culture is null.
    /// </summary>
    public static class StaticResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("Daldevel.RemoteDesktopManager.Properties.StaticResources", typeof(StaticResources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string CDRom => ResourceManager.GetString(nameof(CDRom), Culture);
        public static string Duo => ResourceManager.GetString(nameof(Duo), Culture);
        public static string Ilo2 => ResourceManager.GetString(nameof(Ilo2), Culture);
    }
}
