// Stand-in for the Android host: java.io.File, a path on this machine.
namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }

        public string Path => AbsolutePath;

        public override string ToString() => AbsolutePath;
    }
}
