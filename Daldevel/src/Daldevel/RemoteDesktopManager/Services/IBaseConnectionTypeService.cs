using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Type registry of one family of entries (sessions, documents, data entries, groups...), seen
    /// through the common descriptor interface.
    /// </summary>
    public interface IBaseConnectionTypeService : IService
    {
        IConnectionTypeDescriptor[] Descriptors { get; }
    }

    /// <summary>
    /// Type registry of one family of entries, with its own type enum and descriptor class;
    /// <see cref="ServiceMediator"/> registers one per family under this closed interface.
    /// </summary>
    public interface IBaseConnectionTypeService<TType, TDescriptor> : IBaseConnectionTypeService
    {
        new TDescriptor[] Descriptors { get; }

        TDescriptor Find(TType connectionType, string connectionSubType);
    }
}
