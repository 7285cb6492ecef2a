/*
 * Routes Android Intent objects through an in-process event bus rather than system broadcasts.
 * SendBroadcast posts an Intent built from a category, an action and optional extras. The register
 * methods subscribe to Intent events, keep only those with the given category and one of the given
 * actions, and deliver them on the main thread to a callback held in a GenericBroadcastReceiverV2.
 * Each registration returns its IDisposable through an out parameter, and UnregisterReceiver
 * disposes it to stop delivery. Callback exceptions are caught and logged, so they do not reach
 * the observable pipeline.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Services.Android.Objects;
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;

namespace Services.Android.Helpers
{
    public class BroadcastManagerHelper
    {
        /// <summary>
        /// Null and empty actions are dropped, so an action list with none left matches no intent.
        /// If setting up the subscription throws, subscription is set to null and the error is
        /// logged instead of thrown.
        /// </summary>
        public static void RegisterReceiver(out IDisposable subscription, GenericBroadcastReceiverV2 genericBroadCastReceiver, string category, params string[] actions)
        {
            var actionList = new List<string>();

            foreach (string action in actions)
            {
                if (!string.IsNullOrEmpty(action))
                {
                    actionList.Add(action);
                }
            }
            try
            {
                // The callback is read from the receiver object at each delivery, so replacing
                // BroadcastReceiverAction after registration changes which code runs.
                subscription = EventBusService.GetEvent<Intent>()
                    .Where(i => i.Categories != null && i.Categories.Contains(category) && actionList.Contains(i.Action))
                    .ObserveOnUIThread()
                    .Subscribe(intent =>
                    {
                        try
                        {
                            genericBroadCastReceiver.BroadcastReceiverAction?.Invoke(intent);
                        }
                        catch (Exception ex)
                        {
                            LogManager.LogSilentError(ex, true);
                        }
                    });

            }
            catch (Exception ex)
            {
                subscription = null;
                LogManager.LogSilentError(ex, true);
            }
        }

        /// <summary>
        /// Works like RegisterReceiver but calls the Func callback and discards its bool result.
        /// Setup has no try block here, so a failure while subscribing reaches the caller.
        /// </summary>
        public static void RegisterReceiverWithResult(out IDisposable subscription, GenericBroadcastReceiverV2 genericBroadCastReceiver, string category, params string[] actions)
        {
            var actionList = new List<string>();

            foreach (string action in actions)
            {
                if (!string.IsNullOrEmpty(action))
                {
                    actionList.Add(action);
                }
            }

            subscription = EventBusService.GetEvent<Intent>()
               .Where(i => i.Categories != null && i.Categories.Contains(category) && actionList.Contains(i.Action))
               .ObserveOnUIThread()
               .Subscribe(intent =>
               {
                    try
                    {
                        genericBroadCastReceiver.BroadcastReceiverActionWithResult?.Invoke(intent);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogSilentError(ex, true);
                    }
               });
        }

        /// <summary>
        /// A Bundle is added with PutExtras, and a Tuple&lt;string, string&gt; becomes one string
        /// extra keyed by Item1. Null or any other extras type is ignored, and the intent is still
        /// posted.
        /// </summary>
        public static void SendBroadcast(string category, string action, object extras = null)
        {
            var intent = new Intent();
            intent.AddCategory(category);
            intent.SetAction(action);

            switch (extras)
            {
                case Bundle bundle:
                    intent.PutExtras(bundle);
                    break;
                case Tuple<string, string> tuple:
                    intent.PutExtra(tuple.Item1, tuple.Item2);
                    break;
            }

            EventBusService.Post(intent);
        }

        public static void UnregisterReceiver(IDisposable subscription)
        {
            // The null check lets callers pass the null subscription left by a failed
            // RegisterReceiver.
            subscription?.Dispose();
        }
    }
}
