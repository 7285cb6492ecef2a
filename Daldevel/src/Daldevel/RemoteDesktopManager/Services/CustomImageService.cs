using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Managers;
using System.Drawing;
using Image = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Services
{
	/// <summary>
	/// Thin wrapper over CustomImageManager; the caching mentioned on the load methods happens in
	/// the manager.
	/// </summary>
	public class CustomImageService : ICustomImageService
	{
		#region Properties

		public string ServiceName => nameof(CustomImageService);

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Gets the color html (#FFD51D) of the custom image name (ImageName field)
		/// </summary>
		public string GetCustomImageColorHex(string imageName)
		{
			// Takes the image name, not a path, and returns a color string such as "#FFD51D".
			return CustomImageManager.GetCustomImageColorHex(imageName);
		}

		/// <summary>
		/// Loads image using the path and store it in cache
		/// </summary>
		public Image LoadCustomLargeImage(string imageName)
		{
			// Large and small images are loaded separately, so each size has its own cache entry.
			return CustomImageManager.LoadCustomLargeImage(imageName);
		}

		/// <summary>
		/// Loads image using the path and store it in cache
		/// </summary>
		public Image LoadCustomSmallImage(string imageName)
		{
			return CustomImageManager.LoadCustomSmallImage(imageName);
		}

		public void SaveImage(Connection connection, bool cacheOnly = false)
		{
			// When cacheOnly is true the flag is passed to the manager, which decides whether
			// anything is persisted.
			CustomImageManager.SaveImage(connection, cacheOnly);
		}
		#endregion //Methods
	}
}
