#if __ANDROID__
using Android.Content;
#endif

namespace Daldevel.Utils.Android
{
    public static class SharedPreferencesUtils
    {
        public static string UTILS_PREFERENCES = "com.daldevel.utils";

#if __ANDROID__
        public static ISharedPreferences GetSharedPreferences(this Context context, string preferencesFileName)
        {
            return context.GetSharedPreferences(preferencesFileName, FileCreationMode.Private);
        }

        public static ISharedPreferencesEditor GetSharedPreferencesEditor(this Context context, string preferencesFileName)
        {
            return context.GetSharedPreferences(preferencesFileName, FileCreationMode.Private).Edit();
        }
#endif
    }
}
