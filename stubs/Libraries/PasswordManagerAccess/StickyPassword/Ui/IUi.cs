// Stand-in for the third-party PasswordManagerAccess library (not served): the Sticky Password prompts and the passcode they return.
namespace PasswordManagerAccess.StickyPassword.Ui
{
    public interface IUi
    {
        /// <summary>
        /// Null when the user cancels.
        /// </summary>
        Passcode ProvideEmailPasscode();
    }

    public class Passcode
    {
        public Passcode(string code)
        {
            Code = code;
        }

        public string Code { get; }
    }
}
