// The Android host's part, and no more: the starting thread made the main looper's, the host's
// context over a data folder with the package and version name of the app's manifest, the program's
// application object created and started, then its launcher activity; on exit the activity is
// destroyed and the application terminated.
using System.Xml.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Droid;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils.Android;

string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "daldevel-app");
var (application, activity) = Program.Start(dataFolder);

Console.WriteLine($"Started {ApplicationManager.Descriptor.ApplicationName} {SystemManager.AssemblyVersion} in {dataFolder}");
Console.WriteLine($"Active client: {Daldevel.RemoteDesktopManager.Application.ActiveClient.ClientID}");
Console.WriteLine($"Launcher activity: {ApplicationUtils.CurrentActivity?.GetType().Name} (user interface up: {Daldevel.RemoteDesktopManager.Kernel.UIService.Initialized})");
Console.WriteLine($"Options: {FileManager.CurrentOptionFileName} ({(File.Exists(FileManager.CurrentOptionFileName) ? "saved" : "not saved")})");
Console.WriteLine($"Data source: {ConnectionManager.DataSource?.Name}");

Program.Stop(application, activity);
Console.WriteLine($"Shut down: {application.Client.IsShutdown}");

public partial class Program
{
    public static (MainApplication Application, MainActivity Activity) Start(string dataFolder)
    {
        Looper.PrepareMainLooper();
        XNamespace android = "http://schemas.android.com/apk/res/android";
        var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml")).Root;
        Android.App.Application.Context = new Android.Content.Context(dataFolder, (string)manifest.Attribute("package"), (string)manifest.Attribute(android + "versionName"));

        var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        application.OnCreate();
        var activity = new MainActivity();
        new Instrumentation().CallActivityOnCreate(activity, null);
        return (application, activity);
    }

    public static void Stop(MainApplication application, MainActivity activity)
    {
        new Instrumentation().CallActivityOnDestroy(activity);
        application.OnTerminate();
    }
}
