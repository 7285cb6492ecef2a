using Android.Content;

namespace Daldevel.Tests
{
    /// <summary>
    /// Does the Android host's part for the tests: one context over a fresh data folder.
    /// </summary>
    public static class TestHost
    {
        private static readonly object Gate = new object();

        public static Context Context
        {
            get
            {
                lock (Gate)
                {
                    return global::Android.App.Application.Context ??= new Context(Directory.CreateTempSubdirectory("daldevel-test").FullName, versionName: "2026.12.0");
                }
            }
        }
    }
}
