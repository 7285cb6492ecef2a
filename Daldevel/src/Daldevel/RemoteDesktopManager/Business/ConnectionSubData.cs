namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The run-time state of an entry that its XML form does not keep (private, external vault,
    /// legacy parent), taken before a serialization round trip and put back on the copy.
    /// </summary>
    public class ConnectionSubData
    {
        private readonly bool isPrivate;
        private readonly bool isExternalRepository;
        private readonly Connection parentLegacy;

        public ConnectionSubData(Connection connection)
        {
            isPrivate = connection.IsPrivate;
            isExternalRepository = connection.IsExternalRepository;
            parentLegacy = connection.ParentLegacy;
        }

        public void Restore(Connection connection)
        {
            connection.IsPrivate = isPrivate;
            connection.IsExternalRepository = isExternalRepository;
            connection.ParentLegacy = parentLegacy;
        }
    }
}
