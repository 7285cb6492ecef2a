namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A field that must be filled in, with its allowed length: a minimum, a maximum, both (a
    /// range), or the same value for both (a fixed length). Zero means no bound.
    /// </summary>
    public class MandatoryPropertyEntity
    {
        /// <summary>
        /// The field, as an enum member whose translated name the messages show.
        /// </summary>
        public Enum Property { get; set; }

        public int MinimumLength { get; set; }

        public int MaximumLength { get; set; }

        /// <summary>
        /// The broken rule for a value of the given length, or null when the length is allowed.
        /// </summary>
        public MandatoryPropertyLengthResult? VerifyLength(int length)
        {
            bool tooShort = MinimumLength > 0 && length < MinimumLength;
            bool tooLong = MaximumLength > 0 && length > MaximumLength;
            if (!tooShort && !tooLong)
            {
                return null;
            }

            if (MinimumLength > 0 && MaximumLength > 0)
            {
                return MinimumLength == MaximumLength ? MandatoryPropertyLengthResult.FixedLengthValidation : MandatoryPropertyLengthResult.RangeLengthExceed;
            }

            return tooShort ? MandatoryPropertyLengthResult.MinimumLengthExceed : MandatoryPropertyLengthResult.MaximumLengthExceed;
        }
    }
}
