/*
 * Checks platform adapters and Java bindings outside the shared program collection. A
 * FileObserver-based adapter must raise FileSystemWatcher-style events with full paths. The
 * product version must come from the host. Bound members are called, and
 * JniPeerMembers.LastInvoked is compared with the expected JNI class, method name and signature,
 * which pins the Java method each member maps to.
 */
using Com.Daldevel.Metareflectors;
using Com.Google.Android.Flexbox;
using Java.Interop;
using Xunit;

namespace Daldevel.Tests
{
    public class PlatformTests
    {
        [Fact]
        public void FileWatcherAdapterReportsEachChangeWithItsFullPath()
        {
            string folder = Directory.CreateTempSubdirectory("daldevel-watch").FullName;
            var events = new List<FileSystemEventArgs>();
            using var adapter = new FileObserverToFileSystemWatcherAdapter { Path = folder };
            // Events may arrive on another thread, so the list is locked both here and in Seen.
            adapter.Changed += (s, e) => { lock (events) events.Add(e); };
            adapter.EnableRaisingEvents = true;

            string file = Path.Combine(folder, "x.txt");
            string renamed = Path.Combine(folder, "y.txt");
            // Create, append, rename and delete, each expected to produce its own event.
            File.WriteAllText(file, "a");
            File.AppendAllText(file, "b");
            File.Move(file, renamed);
            File.Delete(renamed);

            bool Seen(WatcherChangeTypes type, string path)
            {
                lock (events) return events.Any(e => e.ChangeType == type && e.FullPath == path);
            }

            var deadline = DateTime.UtcNow.AddSeconds(10);
            // Polls for up to ten seconds for the delete, the last change made, before checking
            // the rest.
            while (!Seen(WatcherChangeTypes.Deleted, renamed) && DateTime.UtcNow < deadline)
            {
                Thread.Sleep(50);
            }

            adapter.EnableRaisingEvents = false;
            Assert.True(Seen(WatcherChangeTypes.Created, file));
            Assert.True(Seen(WatcherChangeTypes.Changed, file));
            // A rename is reported under both the old path and the new path.
            Assert.True(Seen(WatcherChangeTypes.Renamed, file));
            Assert.True(Seen(WatcherChangeTypes.Renamed, renamed));
            Assert.True(Seen(WatcherChangeTypes.Deleted, renamed));
        }

        [Fact]
        public void ProductVersionIsTheHostsVersionName()
        {
            Assert.NotNull(TestHost.Context);

            Assert.Equal("2026.12.0", System.Windows.Forms.Application.ProductVersion);
        }

        [Fact]
        public void MetaKeyCaptureGoesThroughTheNamedJavaMethod()
        {
            MetaReflectorControl.SamsungMetaKeyCapture(new global::Android.Content.ComponentName());

            // The signature "(Landroid/content/ComponentName;)V" binds the call to the method that
            // takes one ComponentName and returns void.
            Assert.Equal("com/daldevel/metareflectors/MetaReflectorControl.SamsungMetaKeyCapture.(Landroid/content/ComponentName;)V", JniPeerMembers.LastInvoked);
        }

        [Fact]
        public void FlexLineMetricsAreReadThroughTheirJavaGetters()
        {
            var line = new PeerFlexLine();

            Assert.Equal(0, line.CrossSize);
            // "()I" and "()F" in the recorded signatures show that the int and float getters were
            // called.
            Assert.Equal("com/google/android/flexbox/FlexLine.getCrossSize.()I", JniPeerMembers.LastInvoked);
            Assert.Equal(0f, line.TotalFlexShrink);
            Assert.Equal("com/google/android/flexbox/FlexLine.getTotalFlexShrink.()F", JniPeerMembers.LastInvoked);
            Assert.Equal(3, AlignContent.SpaceBetween);
        }

        private class PeerFlexLine : FlexLine
        {
            /// <summary>
            /// Wraps a zero handle. DoNotTransfer leaves ownership of the handle with the caller.
            /// </summary>
            public PeerFlexLine() : base(IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
            {
            }
        }
    }
}
