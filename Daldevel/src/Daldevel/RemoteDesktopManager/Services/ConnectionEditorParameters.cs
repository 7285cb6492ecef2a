using System;

namespace Daldevel.RemoteDesktopManager.Services;

/// <summary>
/// Data transfer class to open a connection editor
/// </summary>
public class ConnectionEditorParameters : IConnectionEditorParameters
{
    /// <summary>
    /// Defaults: an undefined edit mode and override mode, no action or listener tags, editing an
    /// existing entry, and the general tab and sidebar both shown. Callers need to set only what
    /// differs from these.
    /// </summary>
    public ConnectionEditorParameters()
    {
        ActionTag = null;
        this.CanChangeType = false;
        ConnectionEditMode = ConnectionEditMode.Undefined;
        FragmentListenerTag = null;
        IsMyDefaultCredentialsMode = false;
        IsMyDefaultPrivateKeyMode = false;
        IsMyDefaultPrivilegedAccountMode = false;
        IsNew = false;
        ShowGeneralTab = true;
        ShowSidebar = true;
        IsModal = false;
        ConnectionOverrideMode = ConnectionOverrideMode.Undefined;
    }

    /// <summary>
    /// Tag To Identify what is the action to do
    /// </summary>
    public string ActionTag
    {
        get;
        set;
    }
    /// <summary>
    /// Indicate if the type of the connection can be changed
    /// </summary>
    public bool CanChangeType
    {
        get; set;
    }

    /// <summary>
    /// Connection that need to be edited. can be null if it is a newly created connection.
    /// </summary>
    public Business.Connection Connection
    {
        get;
        set;
    }

    /// <summary>
    /// Indicate what the final cred to use to save the connection
    /// </summary>
    public ConnectionEditMode ConnectionEditMode
    {
        get;
        set;
    }

    /// <summary>
    /// Indicate the Mode of saving. Connection, Override
    /// </summary>
    public ConnectionOverrideMode ConnectionOverrideMode
    {
        get;
        set;
    }

    /// <summary>
    /// Call back of the Action
    /// </summary>
    public string FragmentListenerTag
    {
        get;
        set;
    }

    /// <summary>
    /// Indicate if the editor is a modal dialog
    /// </summary>
    public bool IsModal
    {
        get;
        set;
    }

    /// <summary>
    /// Indicate if the editor is in the my account interface. This interface allow to set some special credentials used globally
    /// </summary>
    public bool IsMyDefaultCredentialsMode
    {
        get;
        set;
    }

    /// <summary>
    /// Starts as false; works like IsMyDefaultCredentialsMode but for the global private key.
    /// </summary>
    public bool IsMyDefaultPrivateKeyMode
    {
        get;
        set;
    }

    /// <summary>
    /// Starts as false; works like IsMyDefaultCredentialsMode but for the global privileged
    /// account.
    /// </summary>
    public bool IsMyDefaultPrivilegedAccountMode
    {
        get;
        set;
    }

    /// <summary>
    /// Indicate to the connectionEditor that we need to create a new one.
    /// </summary>
    public bool IsNew
    {
        get;
        set;
    }
    /// <summary>
    /// Starts as true, so the general tab is shown unless a caller hides it.
    /// </summary>
    public bool ShowGeneralTab
    {
        get;
        set;
    }

    public bool ShowSidebar
    {
        get;
        set;
    }
}

/// <summary>
/// Return data for the connection editor
/// </summary>
public class ConnectionEditorResult : IConnectionEditorResult
{
    /// <summary>
    /// Indicate if the connection was edited and saved. Can return False even if the connection was edited if the edition was cancel and discarded.
    /// </summary>
    public bool Edited
    {
        get;
        set;
    }
}
