/*
 * Reads and writes the Android system clipboard. Every clipboard read or write goes through the UI
 * thread. CanPaste and GetText post their read there from worker threads and block on a
 * ManualResetEvent until it finishes. Copy picks a path from the forced method or the saved
 * option; the secure path only validates its first entry and then hands it to the legacy path.
 * That path checks emptiness and size, resolves the value through ActionManager, and posts the
 * write, marking the clip sensitive when asked.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Widget;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Daldevel.Utils.Android;
using Services.Android.Helpers;
using System;
using System.Threading;
using ClipboardCopyMethod = Daldevel.RemoteDesktopManager.ClipboardCopyMethod;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ClipboardManager
    {
        static ClipboardManager()
        {
            // Starts at -1 and, because the setter is private, nothing else in this class changes
            // it.
            CurrentClearClipboardDelay = -1;
        }

        public static int CurrentClearClipboardDelay { get; private set; }

        /// <summary>
        /// Read from the options on every access, so a changed option takes effect right away.
        /// </summary>
        public static int DefaultClearClipboardDelay => OptionManager.Options.ClearClipboardDelay;

        public static bool CanPaste
        {
            get
            {
                try
                {
                    var hasPrimaryClip = false;
                    var read = new ManualResetEvent(false);
                    // From a worker thread the read is posted to the UI thread, so it is waited for,
                    // unless there was no activity to run it.
                    if (ApplicationUtils.RunOnUIThreadNoActivity(() =>
                    {
                        try
                        {
                            var service = (Android.Content.ClipboardManager)Android.App.Application.Context.ApplicationContext.GetSystemService(Context.ClipboardService);
                            hasPrimaryClip = service.HasPrimaryClip;
                        }
                        finally
                        {
                            // Set in finally so the waiting thread wakes even if the service
                            // lookup throws.
                            read.Set();
                        }
                    }))
                    {
                        read.WaitOne();
                    }

                    return hasPrimaryClip;
                }
                catch (Exception ex)
                {
                    // Any failure, including one raised while waiting, is reported as nothing to
                    // paste.
                    LogManager.LogDebug(ex, false, true);
                    return false;
                }
            }
        }

        public static bool Copy(string value, bool isSensitive = false, bool showEmptyMessage = false, ClipboardCopyMethod forceMethod = ClipboardCopyMethod.None)
        {
            // None means the caller did not choose, so the user's saved ClipboardCopy option
            // decides.
            if (forceMethod == ClipboardCopyMethod.None)
                forceMethod = OptionManager.Options.ClipboardCopy;

            if (forceMethod == ClipboardCopyMethod.Legacy)
                return CopyLegacy(value, isSensitive, showEmptyMessage);

            // A single value is wrapped as a one-element array so it goes through the same checks
            // as the array overload.
            return CopySecure(new[] { (value, isSensitive) }, showEmptyMessage);
        }

        public static bool Copy((string value, bool isSensitive)[] properties, bool showEmptyMessage = false)
        {
            return CopySecure(properties, showEmptyMessage);
        }

        public static string GetText()
        {
            try
            {
                string currentText = string.Empty;

                // On the main thread the read runs directly: posting it and then blocking that
                // same thread on the event would hang.
                if (Looper.MainLooper.Thread == Java.Lang.Thread.CurrentThread())
                {
                    currentText = ExecuteClipboardManager();
                }
                else
                {
                    var mre = new ManualResetEvent(false);

                    ApplicationUtils.RunOnUIThreadNoActivity(() =>
                    {
                        currentText = ExecuteClipboardManager();
                        mre.Set();
                    });

                    mre.WaitOne();
                }

                return currentText;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false, true);
                // Null signals a failure; an empty string from ExecuteClipboardManager means the
                // clipboard had nothing to read.
                return null;
            }
        }

        public static bool SetText(string text)
        {
            return false;
        }

        private static bool CopyLegacy(string value, bool isSensitive, bool showEmptyMessage)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    UIUtils.ShowToast(ApplicationUtils.CurrentFragmentActivity, MsgResources.NothingToCopyToTtheClipboard, ToastLength.Long);
                    return false;
                }
                else if(System.Text.Encoding.Unicode.GetByteCount(value) >= 999800)
                {
                    UIUtils.ShowToast(ApplicationUtils.CurrentFragmentActivity, MsgResources.UnableToCopyToTheDeviceClipboardTheDataExceedsOneMb, ToastLength.Long);
                    return false;
                }

                // Validation runs on the raw value; the resolved value is what actually lands on
                // the clipboard.
                value = ActionManager.ResolveSensitiveOrPasswordFromType(value);
            }
            catch (NullReferenceException ex)
            {
                // Only a NullReferenceException from the checks or from resolving is handled here;
                // other exceptions propagate to the caller.
                UIUtils.ShowToast(ApplicationUtils.CurrentFragmentActivity, MsgResources.UnableToCopy, ToastLength.Long);
                Log.Error($"ExecuteCodeSafe: {ex?.TargetSite?.Name ?? string.Empty}", ex.StackTrace);
                return false;
            }

            // The result is whatever RunOnUIThreadNoActivity returns, not proof that the clipboard
            // write itself completed.
            return ApplicationUtils.RunOnUIThreadNoActivity(() =>
            {
                ApplicationUtils.ExecuteCodeSafe(() =>
                {
                    var service = (Android.Content.ClipboardManager)Android.App.Application.Context.ApplicationContext.GetSystemService(Context.ClipboardService);
                    ClipData copiedData = ClipData.NewPlainText("rdmData", value);

                    // The sensitive flag is applied before the clip becomes primary, so it is set
                    // when the clip is published.
                    if (isSensitive)
                        copiedData.ApplySensitiveClipData();

                    service.PrimaryClip = copiedData;
                });
            });
        }

        private static bool CopySecure((string value, bool isSensitive)[] properties, bool showEmptyMessage = false)
        {
            // Only the first entry is checked and copied: for [("a", true), ("b", false)] just "a"
            // is copied, marked sensitive.
            if (ArrayUtils.IsNullOrEmpty(properties) || string.IsNullOrEmpty(properties[0].value))
            {
                UIUtils.ShowToast(ApplicationUtils.CurrentFragmentActivity, MsgResources.NothingToCopyToTtheClipboard, ToastLength.Long);
                return false;
            }

            return CopyLegacy(properties[0].value, properties[0].isSensitive, showEmptyMessage);
        }

        private static string ExecuteClipboardManager()
        {
            var service = (Android.Content.ClipboardManager)Android.App.Application.Context.ApplicationContext?.GetSystemService(Context.ClipboardService);
            // Without a service, clip or description, the result is an empty string rather than
            // null.
            if(service != null && service.HasPrimaryClip && service.PrimaryClipDescription != null)
            {
                // Only the first item of a multi-item clip is read.
                var items = service.PrimaryClip?.GetItemAt(0);
                if (items == null)
                {
                    return null;
                }

                // CoerceToText turns non-text items such as URIs or intents into a string instead
                // of returning null.
                return items.CoerceToText(Android.App.Application.Context);
            }
           
            return string.Empty;
        }
    }
}
