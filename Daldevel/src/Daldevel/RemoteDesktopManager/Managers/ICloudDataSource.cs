namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>An account of the vendor's online service that data sources or drives sign in to.</summary>
    public interface ICloudDataSource
    {
        bool AlwaysAskForPassword { get; }

        bool IsLogged { get; }

        string Password { get; }

        bool RequiresCloudAuthentication { get; }

        string Server { get; }

        bool UseDefaultDaldevelOnlineCredentials { get; }

        string UserName { get; }

        void Login();
    }
}
