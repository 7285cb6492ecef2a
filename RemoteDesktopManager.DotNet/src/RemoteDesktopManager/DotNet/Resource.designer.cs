namespace RemoteDesktopManager.DotNet {
	public class Resource : _Microsoft.Android.Resource.Designer.Resource {
	}
}
