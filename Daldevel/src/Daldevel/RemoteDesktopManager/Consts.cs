using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// RDP screen sizes, indexed by the numeric value of <see cref="ScreenSize"/>.
    /// </summary>
    public static class Consts
    {
        public static readonly int[] RDP_SCREEN_HEIGHT;

        public static readonly int[] RDP_SCREEN_WIDTH;

        /// <summary>
        /// The tables are read from the member names ("Size1024x768", "_1024x768", "R1920x1080"),
        /// so they follow the enum order whatever it is. A member without a width x height in its
        /// name (Default, Custom, FullScreen, Auto...) has 0 for both, meaning no fixed size.
        /// </summary>
        static Consts()
        {
            int length = Enum.GetValues<ScreenSize>().Max(value => (int)value) + 1;
            RDP_SCREEN_HEIGHT = new int[length];
            RDP_SCREEN_WIDTH = new int[length];

            foreach (string name in Enum.GetNames<ScreenSize>())
            {
                Match match = Regex.Match(name, @"(\d+)x(\d+)$");

                if (match.Success)
                {
                    int index = (int)Enum.Parse<ScreenSize>(name);
                    RDP_SCREEN_WIDTH[index] = int.Parse(match.Groups[1].Value);
                    RDP_SCREEN_HEIGHT[index] = int.Parse(match.Groups[2].Value);
                }
            }
        }
    }
}
