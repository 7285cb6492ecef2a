/*
 * Tracks which Android activity is in front and uses it to run work on the UI thread, wait for a
 * usable fragment manager, and look up fragments. It also hands out an install ID that persists
 * across launches and wraps actions so their exceptions are logged instead of thrown. Callers must
 * keep the state current through SetCurrentActivity and SetCurrentActivityMultiWindow.
 * CurrentActivity, CurrentFragmentActivity and the UI-thread helpers read that state and prefer
 * the main field over the multi-window one. GetCurrentFragmentManagerDelayed reads only the main
 * fragment field.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.Fragment.App;
using Fragment = AndroidX.Fragment.App.Fragment;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;

namespace Daldevel.Utils.Android
{
    public static class ApplicationUtils
    {
        #region Members
        private static readonly String PREF_APPLICATION_INSTALL_UNIQUE_ID = "PREF_APPLICATION_INSTALL_UNIQUE_ID";
        /// <summary>
        /// Caches the install ID for the process, so shared preferences are read at most once after
        /// a value is found or created.
        /// </summary>
        private static string applicationInstallUniqueId;

        private static Activity? currentActivity;
        private static Activity? currentActivityMultiScreen;
        private static FragmentActivity? currentFragmentActivity;
        private static FragmentActivity? currentFragmentActivityMultiScreen;
        #endregion

        public static string ApplicationInstallUniqueID
        {
            get
            {
                if (applicationInstallUniqueId == null)
                {
                    // Lazy path: the stored value is read first, and a new ID is made only when
                    // none was saved.
                    Context context = GetApplicationContext();
                    applicationInstallUniqueId = SharedPreferencesUtils.GetSharedPreferences(context, SharedPreferencesUtils.UTILS_PREFERENCES).GetString(PREF_APPLICATION_INSTALL_UNIQUE_ID, null);

                    if (applicationInstallUniqueId == null)
                    {
                        applicationInstallUniqueId = Java.Util.UUID.RandomUUID().ToString();
                        // Commit writes synchronously, so the new random UUID is on disk before it
                        // is returned and later launches read the same ID.
                        SharedPreferencesUtils.GetSharedPreferencesEditor(context, SharedPreferencesUtils.UTILS_PREFERENCES).PutString(PREF_APPLICATION_INSTALL_UNIQUE_ID, applicationInstallUniqueId).Commit();
                    }
                }

                return applicationInstallUniqueId;
            }
        }

        public static Activity? CurrentActivity
        {
            get
            {
                // A main activity set through SetCurrentActivity wins; the multi-window activity
                // is used only while the main field is null.
                return (currentActivity != null) ? currentActivity : currentActivityMultiScreen;
            }
        }

        public static FragmentActivity CurrentFragmentActivity
        {
            get
            {
                // Uses the same fallback as CurrentActivity. The result is null when neither
                // fragment field is set, although the declared type is non-nullable.
                return (currentFragmentActivity != null) ? currentFragmentActivity : currentFragmentActivityMultiScreen;
            }
        }

        /// <summary>
        /// Deadlock safe way to wait for UI updates handling grid lags
        /// </summary>
        public static void DelayUserAction(Action executeOnUIThreadAfterDelay, int delay = 100)
        {
            // The sleep runs on a thread-pool thread, so the UI thread is never blocked during the
            // delay.
            ThreadPool.QueueUserWorkItem((s) =>
            {
                Java.Lang.Thread.Sleep(delay);
                // When no fragment activity is set, RunOnUIThread returns false, the result is not
                // checked, and the action never runs.
                RunOnUIThread((e) =>
                {
                    executeOnUIThreadAfterDelay();
                });
            });
        }

        /// <summary>
        /// Runs the action and swallows any exception after logging it. The log tag carries the
        /// name of the failing method and the message is the stack trace.
        /// </summary>
        public static void ExecuteCodeSafe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Error($"ExecuteCodeSafe: {ex?.TargetSite?.Name ?? String.Empty}", ex.StackTrace);
            }
        }

        /// <summary>
        /// return the default value when a exception is thrown
        /// </summary>
        public static TResult ExecuteCodeSafe<TResult>(Func<TResult> action)
        {
            try
            {
                return action();
            }
            catch (Exception ex)
            {
                global::Android.Util.Log.Error($"ExecuteCode: {ex?.TargetSite?.Name ?? String.Empty}", ex.StackTrace);
            }

            // Reached only after an exception, so callers get null for reference types and 0 or
            // false for value types.
            return default;
        }

        public static Context GetApplicationContext() => global::Android.App.Application.Context.ApplicationContext;

        /// <summary>
        /// should never be called from mainthread
        /// </summary>
        public static FragmentManager GetCurrentFragmentManagerDelayed()
        {
            // Checked first because the loop below sleeps the calling thread; on the UI thread the
            // activity it waits for could never be set.
            if (ThreadUtils.IsOnUIThread)
            {
                throw new Exception("deadlock detected - Trying to await current activity while already on current activity.");
            }

            // Polls every 100 ms with no timeout until a live fragment activity with a live
            // fragment manager exists. The multi-window field is ignored here.
            while (currentFragmentActivity == null || currentFragmentActivity.IsDestroyed || currentFragmentActivity.SupportFragmentManager.IsDestroyed)
            {
                Java.Lang.Thread.Sleep(100);
            }

            return currentFragmentActivity.SupportFragmentManager;
        }

        /// <summary>
        /// get the maximum refreshrate of various modes
        /// </summary>
        public static float GetMaxRefreshRate(Context context)
        {
            // Starts from the display's current rate, so on older API levels that rate is the
            // result.
            var currentDisplay = context.GetSystemService(global::Android.Content.Context.WindowService).JavaCast<IWindowManager>().DefaultDisplay;
            var refreshRate = currentDisplay.RefreshRate;

            // From API level M the supported modes are scanned for the highest rate, e.g. current
            // 60 with modes 60, 90 and 120 gives 120.
            if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.M)
            {
                // multiple refreshrate support
                foreach (Display.Mode mode in currentDisplay.GetSupportedModes())
                {
                    if (mode.RefreshRate > refreshRate)
                    {
                        refreshRate = mode.RefreshRate;
                    }
                }
            }
            
            return refreshRate;
        }

        /// <summary>
        /// Returns false without running the action when no fragment activity is known. When called
        /// on the main looper's thread it runs the action at once; otherwise it posts the action
        /// and returns true before the action has run.
        /// </summary>
        public static bool RunOnUIThread(Action<FragmentActivity> action)
        {
            if (CurrentFragmentActivity == null)
            {
                return false;
            }

            if (global::Android.OS.Looper.MainLooper?.Thread == Java.Lang.Thread.CurrentThread())
            {
                // Passes the same fallback property that the null check above used.
                action(CurrentFragmentActivity);
            }
            else
            {
                // The property is read again inside the callback, so the action gets whichever
                // activity is current when the post runs.
                CurrentFragmentActivity?.RunOnUiThread(() =>
                {
                    action(CurrentFragmentActivity);
                });
            }

            return true;
        }

        /// <summary>
        /// Unlike RunOnUIThread, needs no activity when already on the main thread; an activity is
        /// required only to post from another thread.
        /// </summary>
        public static bool RunOnUIThreadNoActivity(Action action)
        {
            if (global::Android.OS.Looper.MainLooper?.Thread == Java.Lang.Thread.CurrentThread())
            {
                action();
            }
            else
            {
                if (CurrentFragmentActivity == null)
                {
                    return false;
                }

                CurrentFragmentActivity.RunOnUiThread(() =>
                {
                    action();
                });
            }

            return true;
        }

        /// <summary>
        /// Passing null clears the multi-window fields.
        /// </summary>
        public static void SetCurrentActivityMultiWindow(global::Android.App.Activity activity)
        {
            // A fragment activity fills both multi-window fields; null clears both.
            if (activity is FragmentActivity fragmentActivity)
            {
                currentActivityMultiScreen = activity;
                currentFragmentActivityMultiScreen = fragmentActivity;
            }
            else if (activity == null)
            {
                currentActivityMultiScreen = null;
                currentFragmentActivityMultiScreen = null;
            }
            else
            {
                // A plain activity updates only the plain field, and the fragment field keeps its
                // previous value.
                currentActivityMultiScreen = activity;

            }
        }

        /// <summary>
        /// Same branching as SetCurrentActivityMultiWindow, but for the fields that take priority
        /// in CurrentActivity and CurrentFragmentActivity.
        /// </summary>
        public static void SetCurrentActivity(global::Android.App.Activity activity)
        {
            if (activity is FragmentActivity fragmentActivity)
            {
                currentActivity = fragmentActivity;
                currentFragmentActivity = fragmentActivity;
            }
            else if (activity == null)
            {
                // A null activity clears both the fragment activity and the plain activity field.
                currentActivity = null;
                currentFragmentActivity = null;
            }
            else
            {
                // A plain activity leaves currentFragmentActivity unchanged, so the UI helpers
                // keep using the last fragment activity.
                currentActivity = activity;
            }
        }

        /// <summary>
        /// Matches the exact runtime type only, so subclasses of the type are not found. It returns
        /// the first match in the manager's list, or null when none matches.
        /// </summary>
        public static Fragment FindFragmentByType(this FragmentManager manager, Type type)
        {
            return manager.Fragments.AsEnumerable()
                .FirstOrDefault(f => f.GetType() == type);
        }
    }
}
