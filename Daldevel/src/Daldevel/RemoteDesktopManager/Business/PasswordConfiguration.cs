namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The rules of a password generator: its length and, per character class, the fewest
    /// characters of that class a generated password holds. Kept in the settings (the generator
    /// and the user's templates) and on the server (password configurations).
    /// </summary>
    [Serializable]
    public class PasswordConfiguration
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; } = string.Empty;

        public int PasswordLength { get; set; } = 16;

        public int BracketsMin { get; set; }

        public int DigitsMin { get; set; }

        public int HighAnsiMin { get; set; }

        public int LowerCaseMin { get; set; }

        public int MinusMin { get; set; }

        public int SpaceMin { get; set; }

        public int SpecialCharMin { get; set; }

        public int UnderlineMin { get; set; }

        public int UpperCaseMin { get; set; }
    }
}
