/*
 * Immutable pairing of a compatibility level with its description text, both set only by the
 * constructor.
 */
namespace Services.Android.Utils.CompatibilityUtils
{
    public class CompatibilityResult
    {
        public CompatibilityResult(CompatibilityLevel compatibilityLevel, string errorDescription)
        {
            CompatibilityLevel = compatibilityLevel;
            ErrorDescription = errorDescription;
        }

        public CompatibilityLevel CompatibilityLevel { get; private set; }

        public string ErrorDescription { get; private set; }
    }
}
