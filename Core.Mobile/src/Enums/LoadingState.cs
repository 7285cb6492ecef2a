/*
 * Loading states are given fixed numbers, so stored integers keep their meaning.
 */
namespace Core.Mobile.Enums
{
    public enum LoadingState
    {
        OnSuccess = 0,
        OnError = 1,
        OnDisconnect = 2,
        OnLoad = 3,
        OnDone = 4
    }
}
