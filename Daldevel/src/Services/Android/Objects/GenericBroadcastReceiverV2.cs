/*
 * Holds the callbacks that BroadcastManagerHelper runs for matching intents, one of them returning
 * a bool.
 */
using Android.Content;
using System;

namespace Services.Android.Objects
{
    public class GenericBroadcastReceiverV2
    {
        public Action<Intent> BroadcastReceiverAction;
        public Func<Intent, bool> BroadcastReceiverActionWithResult;
    }
}
