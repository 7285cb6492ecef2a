/*
 * Android view helpers for adding input filters to an EditText, converting between dp and pixels,
 * and reading screen size. Others check for external displays and phone-sized screens, draw tinted
 * icons into PopupMenu titles and show toasts. Methods without a Context argument use the
 * application context. The toast helpers fall back to ApplicationUtils.CurrentFragmentActivity
 * when no activity is given, and post the toast to that activity's UI thread.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Text.Style;
using AndroidX.AppCompat.Widget;
using AndroidX.Core.Graphics;
using AndroidX.Core.Hardware.Display;
using AndroidX.Fragment.App;

namespace Daldevel.Utils.Android
{
    /// <summary>
    /// Adds nothing to the generated resource designer class it derives from.
    /// </summary>
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {

    }

    public static class UIUtils
    {
        // https://stackoverflow.com/a/23628430
        public static void AddInputFilterSafe(this global::Android.Widget.EditText? editText, global::Android.Text.IInputFilter inputFilter, bool removeFiltersOfSameType = false)
        {
            // There is an issue with the Andoid L version of the Ornament...EditText in Android L in the DatePicker where it sets the EditText to Null
            if (editText is null)
            {
                // A null EditText is ignored rather than throwing.
                return;
            }
            var filters = new List<global::Android.Text.IInputFilter>();
            filters.AddRange(editText.GetFilters());
            if(removeFiltersOfSameType)
            {
                // Matches the exact runtime type only, so filters whose type is a subclass or base
                // class of inputFilter's type are kept.
                filters.RemoveAll(x => x.GetType() == inputFilter.GetType());
            }
            // The new filter always goes last, after the kept ones.
            filters.Add(inputFilter);

            editText.SetFilters(filters.ToArray());
        }

        public static int ConvertDPToPixels(float dp)
        {
            // ApplyDimension multiplies by display density and the cast truncates, so 10 dp at
            // density 2.625 gives 26.25 and returns 26.
            return (int)global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Dip, dp, global::Android.App.Application.Context.Resources!.DisplayMetrics);
        }

        public static float ConvertPixelsToDP(int px)
        {
            var displayMetrics = global::Android.App.Application.Context.Resources!.DisplayMetrics;
            // Inverse of ConvertDPToPixels, without rounding; 26 px at density 2.625 gives about
            // 9.9 dp.
            return px / displayMetrics!.Density;
        }

        public static void DisplayKeyPressed(string key, bool isVirtualKey, bool displayKeyPressed, global::Android.Widget.ToastLength toastLength = global::Android.Widget.ToastLength.Short)
        {
            if (displayKeyPressed)
            {
                ShowToast(isVirtualKey ? "Virtual key: " + key : "Unicode: " + key, toastLength);
            }
        }

        public static int GetScreenWidth(this global::Android.App.Activity? activity)
        {
            int width = 0;

            // Returns 0 when there is no activity or window manager.
            if (activity?.WindowManager == null)
            {
                return width;
            }
            else if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.R)
            {
                // From API 30, the width of the window's current bounds is used. Older versions
                // read the default display's metrics, which stay at 0 if that display is null.
                width = activity.WindowManager.CurrentWindowMetrics.Bounds.Width();
            }
            else
            {
                var displaymetrics = new global::Android.Util.DisplayMetrics();
                activity.WindowManager.DefaultDisplay?.GetMetrics(displaymetrics);
                width = displaymetrics.WidthPixels;
            }

            return width;
        }

        public static int GetScreenHeight(this global::Android.App.Activity? activity)
        {
            int height = 0;

            // Same branches as GetScreenWidth, giving height instead of width.
            if (activity?.WindowManager == null)
            {
                return height;
            }
            else if (global::Android.OS.Build.VERSION.SdkInt >= global::Android.OS.BuildVersionCodes.R)
            {
                height = activity.WindowManager.CurrentWindowMetrics.Bounds.Height();
            }
            else
            {
                var displaymetrics = new global::Android.Util.DisplayMetrics();
                activity.WindowManager.DefaultDisplay?.GetMetrics(displaymetrics);
                height = displaymetrics.HeightPixels;
            }

            return height;
        }

        // https://stackoverflow.com/a/34402859
        public static bool IsExternalDisplayConnected()
        {
            var displayManager = DisplayManagerCompat.GetInstance(global::Android.App.Application.Context);
            global::Android.Views.Display[]? displays = displayManager?.GetDisplays();

            // True only when the display manager reports at least two displays.
            return displays != null && displays.Length > 1;
        }

        // https://stackoverflow.com/a/12806583
        public static bool IsPhone(this global::Android.Content.Context context)
        {
            // Uses the smallest width in dp, which does not change with rotation; anything under
            // 600 counts as a phone.
            var smallestWidthDp = context.Resources!.Configuration!.SmallestScreenWidthDp;

            return smallestWidthDp < 600;
        }

        //Source: https://stackoverflow.com/a/28033754
        public static void SetPopupMenuIcon(PopupMenu popup, global::Android.Content.Context context, global::Android.Graphics.Color color, int iconSize)
        {
            //Reflection apparently frowned upon:
            //  https://stackoverflow.com/a/46668764
            //  https://stackoverflow.com/questions/36656626/android-popupmenu-onmenuitemclicklistener-always-returns-false
            //so we do it ourselves:

            // Setting Icons for a popup menu, and setting them to the right color 
            for (int i = 0; i < popup.Menu.Size(); i++)
            {
                // Items without an icon get a transparent placeholder, so every title gets the
                // same leading gap.
                var drawable = popup.Menu.GetItem(i).Icon;
                if (drawable == null)
                {
                    drawable = new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent);
                }

                drawable.SetColorFilter(BlendModeColorFilterCompat.CreateBlendModeColorFilterCompat(color, BlendModeCompat.SrcAtop));
                double scale = .8; // account for "invisible pad" in icons
                // Icons are drawn at 80% of iconSize, truncated, so 48 gives 38.
                drawable.SetBounds(0, 0, (int)(iconSize*scale), (int)(iconSize*scale));

                // see https://stackoverflow.com/a/15588493
                // then friggin' https://stackoverflow.com/a/36656068
                global::Android.Text.Style.ImageSpan imageSpan = new global::Android.Text.Style.ImageSpan(drawable);
                // Without extra space, icon and menu text are smooshed together
                global::Android.Text.SpannableStringBuilder spannableString = new global::Android.Text.SpannableStringBuilder("       " + popup.Menu.GetItem(i).TitleFormatted);
                // The span covers only character 1, the second of the seven leading spaces, and
                // draws the icon in its place.
                spannableString.SetSpan(imageSpan, 1, 2, 0);

                popup.Menu.GetItem(i).SetTitle(spannableString);
                // The item's icon is cleared, leaving the span in the title as the only icon.
                popup.Menu.GetItem(i).SetIcon(null);
            }
        }

        public static void ShowToast(FragmentActivity? currentActivity, string message, global::Android.Widget.ToastLength toastLength = global::Android.Widget.ToastLength.Long)
        {
            // An explicit activity wins; otherwise the shared current activity is used. With
            // neither, the toast is silently dropped.
            FragmentActivity? activity = currentActivity ?? ApplicationUtils.CurrentFragmentActivity;

            if (activity is null)
            {
                return;
            }

            // The call is posted to the UI thread, so this method may return before the toast
            // appears.
            activity.RunOnUiThread(() =>
            {
                global::Android.Widget.Toast.MakeText(activity, message, toastLength).Show();
               
                return;
            });
        }

        public static void ShowToast(string message, global::Android.Widget.ToastLength toastLength = global::Android.Widget.ToastLength.Long)
        {
            ShowToast(ApplicationUtils.CurrentFragmentActivity, message, toastLength);
        }
    }
}
