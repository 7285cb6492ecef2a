/*
 * GetStringValue ignores all three arguments and returns an empty string on every call; the nested
 * enum types its first argument.
 */
namespace Daldevel.Utils.Android
{
    public class RegistryUtils
    {
        public enum RegistryKeyEnum
        {
            LocalMachine,
            ClassesRoot,
            CurrentConfig,
            CurrentUser,
            DynData
        }

        public static string GetStringValue(
            RegistryKeyEnum registryKey,
            string subKey,
            string name)
        {
            return string.Empty;
        }
    }
}
