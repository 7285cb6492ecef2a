// The Android host's part, and no more: a data folder for the host's context, the program's
// application object created and started, and terminated on exit.
using Android.Runtime;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Droid;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;

string dataFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "daldevel-app");
Android.App.Application.Context = new Android.Content.Context(dataFolder);

var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
application.OnCreate();

Console.WriteLine($"Started {ApplicationManager.Descriptor.ApplicationName} in {dataFolder}");
Console.WriteLine($"Active client: {Daldevel.RemoteDesktopManager.Application.ActiveClient.ClientID}");
Console.WriteLine($"Options: {FileManager.CurrentOptionFileName} ({(File.Exists(FileManager.CurrentOptionFileName) ? "saved" : "not saved")})");
Console.WriteLine($"Data source: {DataSourceManager.GetDefaultDataSource()?.Name}");

application.OnTerminate();
Console.WriteLine($"Shut down: {application.Client.IsShutdown}");
