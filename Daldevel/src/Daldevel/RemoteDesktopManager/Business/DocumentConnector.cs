using Android.Content;
using Android.Widget;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Opens a document entry: its document is made a local file (stored kinds are written to a
    /// temp file, a web file is downloaded) and handed to the application the device has for
    /// viewing it.
    /// </summary>
    public class DocumentConnector
    {
        /// <summary>
        /// Returns the opened session, or null when the document could not be had or no
        /// application can show it (the user is told which).
        /// </summary>
        public virtual ConnectionResult Connect(Connection connection, OpenConnectionMode openConnectionMode)
        {
            string fileName = DocumentTypeManager.PrepareDocument(connection, openConnectionMode == OpenConnectionMode.ReadOnly);
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            if (File.Exists(fileName))
            {
                DocumentTypeManager.SetReadOnlyStateOnOpen(connection, fileName, openConnectionMode);
            }

            var uri = Android.Net.Uri.Parse(File.Exists(fileName) ? new Uri(Path.GetFullPath(fileName)).AbsoluteUri : fileName);
            var intent = new Intent(Intent.ActionView, uri);
            var activity = ApplicationUtils.CurrentFragmentActivity;
            if (activity?.PackageManager == null || intent.ResolveActivity(activity.PackageManager) == null)
            {
                UIUtils.ShowToast(activity, string.Format(MsgResources.NoApplicationAvailableForX, Path.GetExtension(fileName)), ToastLength.Long);
                return null;
            }

            activity.StartActivity(intent);

            return new ConnectionResult(connection, ConnectionManager.DataSourceID);
        }
    }
}
