/*
 * Reports that no camera ID is contained and returns one empty entry as the connected camera list.
 */
using Daldevel.Utils;

namespace Daldevel.RemoteManagement
{
  public static class WmiManager
  {
    public static bool ContainsCameraID(string ids)
    {
      return false;
    }

    internal static string[] GetConnectedCameras()
    {
      return string.Empty.ToSingleArray();
    }
  }
}
