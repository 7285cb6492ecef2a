/*
 * Supplies the RDP toolbar layout through one lazily created instance. LoadConfiguration fills the
 * stored options with defaults when they are empty, saves them and returns the stored dictionary.
 * SaveConfiguration copies an edited dictionary into that store and saves.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Services.Android.Options;
using System.Collections.Generic;
using Daldevel.Utils;

namespace Core.Mobile.Android.ToolbarConfiguration;

public class RDPToolbarConfiguration : BaseToolbarConfiguration
{
    /// <summary>
    /// Lazy&lt;T&gt;'s default mode creates the single instance once, on the first read of
    /// Instance, even under concurrent access.
    /// </summary>
    private static readonly Lazy<RDPToolbarConfiguration> lazy = new Lazy<RDPToolbarConfiguration>(() => new RDPToolbarConfiguration());
    private RDPToolbarConfiguration()
    {
    }

    public static RDPToolbarConfiguration Instance { get { return lazy.Value; } }

    /// <summary>
    /// The setter does not call SaveOptions itself; the flag is saved only when a later call such
    /// as SaveConfiguration runs it.
    /// </summary>
    public override bool RemoveGapsBetweenButtons
    {
        get { return OptionManager.Options.RemoveGapsBetweenRDPToolbarButtons; }
        set { OptionManager.Options.RemoveGapsBetweenRDPToolbarButtons = value; }
    }

    public override Dictionary<ToolbarButtonType, ToolbarItem> LoadConfiguration()
    {
        // Seeding happens only for an empty store, so a saved layout is returned unchanged.
        if (OptionManager.Options.RDPToolbarConfiguration.IsNullOrEmpty())
        {
            // These match the ARD defaults without Screenshot and SendSas. Nine buttons sit at
            // (0,0) to (0,8), with ShowMore the only fixed one, and the rest are at (-1,-1). The
            // horizontal positions are (0,0) to (0,3) for the first four buttons and (0,5) for
            // ShowMore, so none of them uses (0,4).
            var buttons = new Dictionary<ToolbarButtonType, ToolbarItem>
            {
                { ToolbarButtonType.Keyboard, new ToolbarItem(SvgNames.ToolbarKeyboard, new Position(0, 0), isFixed: false, isEnabled: true, horizontalPosition: new Position(0, 0)) },
                { ToolbarButtonType.KeyboardExtended, new ToolbarItem(SvgNames.ToolbarKeyboardExtended, new Position(0, 1), isFixed: false, isEnabled: true, horizontalPosition: new Position(0,1)) },
                { ToolbarButtonType.Clipboard, new ToolbarItem(SvgNames.ToolbarRightClick, new Position(0, 2), isFixed: false, isEnabled: true, horizontalPosition: new Position(0,2)) },
                { ToolbarButtonType.RemoteControlMode, new ToolbarItem(SvgNames.ToolbarTouchpad, new Position(0,3), isFixed: false, isEnabled: true, horizontalPosition: new Position(0,3)) },
                { ToolbarButtonType.PressedCtrl, new ToolbarItem(SvgNames.ToolbarCtrl, new Position(0,4), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.PressedAlt, new ToolbarItem(SvgNames.ToolbarAlt, new Position(0,5), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.PressedWin, new ToolbarItem(SvgNames.ToolbarWin, new Position(0,6), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.PressedShift, new ToolbarItem(SvgNames.ToolbarShift, new Position(0, 7), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.ShowMore, new ToolbarItem(SvgNames.MoreVertical,new Position(0, 8), isFixed: true, isEnabled: true, horizontalPosition: new Position(0,5))},

                { ToolbarButtonType.Cut, new ToolbarItem(SvgNames.Cut, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.Copy, new ToolbarItem(SvgNames.Copy, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.Paste, new ToolbarItem(SvgNames.Paste, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.PressedMiddleClick, new ToolbarItem(SvgNames.ToolbarMiddleClick, new Position(-1, -1), isFixed: false, isEnabled: true) },

                { ToolbarButtonType.Return, new ToolbarItem(SvgNames.KeyboardReturn, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.Backspace, new ToolbarItem(SvgNames.KeyboardBackspace, new Position(-1, -1), isFixed: false, isEnabled: true) },

                { ToolbarButtonType.Microphone, new ToolbarItem(SvgNames.ToolbarMicrophone, new Position(-1, -1), isFixed: false, isEnabled: true) }
            };
            // The defaults are added into the stored dictionary so that the returned object is the
            // one SaveConfiguration compares by reference.
            OptionManager.Options.RDPToolbarConfiguration.AddRange(buttons);
            OptionManager.SaveOptions();
        }

        // The result is the stored dictionary, not a copy, so edits to it change the options
        // directly.
        return OptionManager.Options.RDPToolbarConfiguration;
    }

    public override void SaveConfiguration(Dictionary<ToolbarButtonType, ToolbarItem> configuration)
    {
        if (!ReferenceEquals(configuration, OptionManager.Options.RDPToolbarConfiguration))
        {
            // This runs only for a different dictionary; clearing the stored one when it was
            // passed in would leave AddRange nothing to copy.
            OptionManager.Options.RDPToolbarConfiguration.Clear();
            OptionManager.Options.RDPToolbarConfiguration.AddRange(configuration);
        }
        OptionManager.SaveOptions();
    }
}
