/*
 * Android-specific extensions: one marks clipboard data as sensitive, the other moves observable
 * notifications onto the main thread through one shared Handler bound to the main Looper.
 */
using System;
using System.Reactive.Linq;
using Android.Content;
using Android.OS;

namespace Services.Android.Helpers
{
    public static class Extensions
    {
        private static readonly Handler MainHandler = new Handler(Looper.MainLooper!);

        public static void ApplySensitiveClipData(this ClipData clip)
        {
            // Only API level 33 (Tiramisu) and later get the extra; on older versions the clip is
            // left unchanged.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
            {
                var ext = new PersistableBundle();
                ext.PutBoolean("android.content.extra.IS_SENSITIVE", true);
                clip.Description!.Extras = ext;
            }
        }

        public static IObservable<T> ObserveOnUIThread<T>(this IObservable<T> source)
        {
            // Each notification is posted as a separate message, so the main looper delivers them
            // in source order but after the source call returns.
            return Observable.Create<T>(observer =>
                source.Subscribe(
                    x => MainHandler.Post(() => observer.OnNext(x)),
                    ex => MainHandler.Post(() => observer.OnError(ex)),
                    () => MainHandler.Post(() => observer.OnCompleted())
                )
            );
        }
    }
}
