/*
 * Lists password validation methods; PasswordEncrypt is the zero value, so it is also the default
 * value.
 */
namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public enum OptionsPasswordValidationMethod
    {
        Legacy = 1,
        PasswordEncrypt = 0,
    }
}
