/*
 * Subclasses the Android FileObserver so that each event it reports is passed, with its kind and
 * path, to the OnEventCallback delegate. When no callback is set, events are ignored.
 */
#nullable enable
using System;
using System.Diagnostics.CodeAnalysis;
using Android.Database;
using Android.OS;
using Android.Runtime;

namespace System.IO
{
    public class GenericFileObserver : FileObserver
    {
        public GenericFileObserver([NotNull] string? path) : base(path)
        {
        }

        public GenericFileObserver([NotNull] string? path, [GeneratedEnum] FileObserverEvents mask) : base(path, mask) 
        {

        }
        public Action<FileObserverEvents, string> OnEventCallback { get; set; }

        public override void OnEvent([GeneratedEnum] FileObserverEvents e, string? path)
        {
            OnEventCallback?.Invoke(e, path);
        }
    }
}
