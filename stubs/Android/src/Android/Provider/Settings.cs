// Stand-in for the Android host: the secure settings, holding only this device's Android id.
namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            public static string DeviceAndroidId { get; set; } = "0123456789abcdef";

            public static string GetString(Content.ContentResolver resolver, string name) => name == AndroidId ? DeviceAndroidId : null;
        }
    }
}
