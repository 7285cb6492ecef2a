/*
 * Lists send actions, with None first as the default (zero).
 */
namespace Core.Mobile.Enums
{
    public enum DaldevelSendActionType
    {
        None,
        SendInApp,
        SendByEmail,
        CreateShareableLink
    }
}
