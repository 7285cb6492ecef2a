/*
 * Assignment kinds: None is 0, and the others follow as 1 to 4.
 */
namespace Core.Mobile.Enums
{
    public enum SoftwareLicenceAssignedType
    {
        None = 0,
        Contact,
        ITAsset,
        OtherEntry,
        Custom,
    }
}
