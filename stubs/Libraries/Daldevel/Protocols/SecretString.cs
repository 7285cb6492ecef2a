// Stand-in for the maker's Daldevel.Protocols library: a secret such as a password, kept out of ToString.
namespace Daldevel.Protocols
{
    public sealed class SecretString
    {
        private readonly string value;

        public SecretString(string value)
        {
            this.value = value ?? string.Empty;
        }

        public static implicit operator SecretString(string value) => value == null ? null : new SecretString(value);

        /// <summary>
        /// The secret in clear, for the protocol that sends it.
        /// </summary>
        public string Reveal() => value;

        public override string ToString() => "********";
    }
}
