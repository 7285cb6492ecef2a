/*
 * Supplies the ARD toolbar layout through one lazily created instance. LoadConfiguration fills the
 * stored options with a fixed default set the first time it finds them empty, saves them, and
 * returns the stored dictionary itself. SaveConfiguration copies an edited dictionary into that
 * store and saves again. All state, including the gap flag, lives in OptionManager.Options, not in
 * this object.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Services.Android.Options;
using System.Collections.Generic;
using Daldevel.Utils;

namespace Core.Mobile.Android.ToolbarConfiguration;

public class ARDToolbarConfiguration : BaseToolbarConfiguration
{
    /// <summary>
    /// With Lazy&lt;T&gt;'s default thread-safety mode, the private constructor runs once, on the
    /// first read of Instance, even when several threads read it at the same time.
    /// </summary>
    private static readonly Lazy<ARDToolbarConfiguration> lazy = new Lazy<ARDToolbarConfiguration>(() => new ARDToolbarConfiguration());
    private ARDToolbarConfiguration()
    {
    }

    public static ARDToolbarConfiguration Instance { get { return lazy.Value; } }

    /// <summary>
    /// The setter changes only the in-memory options and does not call SaveOptions, so the new
    /// value is written out only when a later call such as SaveConfiguration runs SaveOptions.
    /// </summary>
    public override bool RemoveGapsBetweenButtons
    {
        get { return OptionManager.Options.RemoveGapsBetweenARDToolbarButtons; }
        set { OptionManager.Options.RemoveGapsBetweenARDToolbarButtons = value; }
    }

    public override Dictionary<ToolbarButtonType, ToolbarItem> LoadConfiguration()
    {
        // Defaults are written only when the stored configuration is empty. A non-empty store is
        // returned as it is, even if it lacks some of the button types listed below.
        if (OptionManager.Options.ARDToolbarConfiguration.IsNullOrEmpty())
        {
            // The first nine entries take positions (0,0) through (0,8), and ShowMore is the only
            // fixed one; all the others share (-1,-1). Horizontal positions are (0,0) to (0,3) for
            // the first four entries, (0,5) for ShowMore and (-1,-1) for Screenshot and SendSas;
            // the remaining entries keep ToolbarItem's default.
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

                { ToolbarButtonType.Microphone, new ToolbarItem(SvgNames.ToolbarMicrophone, new Position(-1, -1), isFixed: false, isEnabled: true) },

                { ToolbarButtonType.Screenshot, new ToolbarItem(SvgNames.Visibility, new Position(-1, -1), isFixed: false, isEnabled: true, horizontalPosition: new Position(-1, -1)) },
                { ToolbarButtonType.SendSas, new ToolbarItem(SvgNames.Curtains, new Position(-1, -1), isFixed: false, isEnabled: true, horizontalPosition: new Position(-1, -1)) },
            };
            // The defaults are added into the existing stored dictionary rather than returned from
            // the local one. This keeps LoadConfiguration's result the same object that
            // SaveConfiguration compares by reference.
            OptionManager.Options.ARDToolbarConfiguration.AddRange(buttons);
            OptionManager.SaveOptions();
        }

        // Callers receive the stored dictionary, not a copy, so their edits change the options
        // right away but are saved only when SaveOptions next runs.
        return OptionManager.Options.ARDToolbarConfiguration;
    }

    public override void SaveConfiguration(Dictionary<ToolbarButtonType, ToolbarItem> configuration)
    {
        // Clear comes before AddRange so that buttons missing from the new configuration do not
        // survive from the old one. The live dictionary from LoadConfiguration is already stored.
        if (!ReferenceEquals(configuration, OptionManager.Options.ARDToolbarConfiguration))
        {
            // Without the reference check, passing the stored dictionary itself would empty it
            // here, and AddRange would then copy nothing back.
            OptionManager.Options.ARDToolbarConfiguration.Clear();
            OptionManager.Options.ARDToolbarConfiguration.AddRange(configuration);
        }
        OptionManager.SaveOptions();
    }
}
