// Stand-in for the Android host: the device's build facts, those of a plain Android 13 device.
namespace Android.OS
{
    public static class Build
    {
        /// <summary>
        /// These are settable here, whereas on Android the build values are fixed fields read from
        /// the device.
        /// </summary>
        public static string Brand { get; set; } = "generic";

        public static string Manufacturer { get; set; } = "Generic";

        public static string Model { get; set; } = "Stand-in";

        public static class VERSION
        {
            public static string Release { get; set; } = "13";

            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Tiramisu;
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        SV2 = 32,
        Tiramisu = 33,
        UpsideDownCake = 34,
    }
}
