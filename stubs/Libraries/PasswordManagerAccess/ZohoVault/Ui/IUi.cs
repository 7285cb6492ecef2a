// Stand-in for the third-party PasswordManagerAccess library (not served): the Zoho Vault second-factor prompts and the passcode they return.
namespace PasswordManagerAccess.ZohoVault.Ui
{
    public interface IUi
    {
        Passcode ProvideGoogleAuthPasscode();

        Passcode ProvideYubiKeyPasscode(int attempt);
    }

    public class Passcode
    {
        public static readonly Passcode Cancel = new Passcode(null);

        public Passcode(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
