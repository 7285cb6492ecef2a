/*
 * Defines the contract each protocol toolbar configuration implements: a flag for removing gaps
 * between buttons, plus loading and saving a map from button type to toolbar item.
 */
using System.Collections.Generic;
using Services.Android.Options;

namespace Core.Mobile.Android.ToolbarConfiguration;

public abstract class BaseToolbarConfiguration
{
    protected static readonly object LockObject = new object();
    public abstract bool RemoveGapsBetweenButtons { get; set; }
    public abstract Dictionary<Daldevel.RemoteDesktopManager.ToolbarButtonType, ToolbarItem> LoadConfiguration();

    public abstract void SaveConfiguration(Dictionary<Daldevel.RemoteDesktopManager.ToolbarButtonType, ToolbarItem> configuration);
}
