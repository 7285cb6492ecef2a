/*
 * Supplies the PowerShell toolbar layout through one lazily created instance, using the same
 * seed-when-empty, return-stored and copy-then-save steps as the ARD and RDP configurations, but
 * with its own option fields. Its defaults mix icon buttons with text labels. The placed buttons
 * also spread over two first-coordinate values, where the other two toolbars use one.
 */
using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Services.Android.Options;
using System.Collections.Generic;
using Daldevel.Utils;

namespace Core.Mobile.Android.ToolbarConfiguration;

public class PowershellToolbarConfiguration : BaseToolbarConfiguration
{
    /// <summary>
    /// Lazy&lt;T&gt;'s default mode runs the private constructor once, on the first read of
    /// Instance, even when several threads read it at the same time.
    /// </summary>
    private static readonly Lazy<PowershellToolbarConfiguration> lazy = new Lazy<PowershellToolbarConfiguration>(() => new PowershellToolbarConfiguration());
    private PowershellToolbarConfiguration()
    {
    }

    public static PowershellToolbarConfiguration Instance { get { return lazy.Value; } }

    /// <summary>
    /// The setter changes only the in-memory options; it is saved only when a later call such as
    /// SaveConfiguration runs SaveOptions.
    /// </summary>
    public override bool RemoveGapsBetweenButtons
    {
        get { return OptionManager.Options.RemoveGapsBetweenPowershellToolbarButtons; }
        set { OptionManager.Options.RemoveGapsBetweenPowershellToolbarButtons = value; }
    }

    public override Dictionary<ToolbarButtonType, ToolbarItem> LoadConfiguration()
    {
        // Defaults are written only when the stored configuration is empty, so a layout that is
        // already stored is returned unchanged.
        if (OptionManager.Options.PowershellToolbarConfiguration.IsNullOrEmpty())
        {
            // The eighteen placed entries fill each pair from (0,0) to (1,8) exactly once. First
            // value 0 holds Keyboard, Ctrl, Alt, Tab, Left, Down, Right, PgDn and the fixed
            // ShowMore; first value 1 holds KeyboardExtended, Slash, Pipe, Minus, Home, Up, End,
            // PgUp and Esc. Every other entry, Tilde included, is at (-1,-1). Text buttons use the
            // string constructor, passing 5.0f for one-character labels and 3.0f for three- or
            // four-letter ones. Arrow buttons use the two-argument form, which leaves the fixed
            // and enabled flags to ToolbarItem's defaults.
            var buttons = new Dictionary<ToolbarButtonType, ToolbarItem>
            {
                { ToolbarButtonType.Keyboard, new ToolbarItem(SvgNames.ToolbarKeyboard, new Position(0, 0), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.KeyboardExtended, new ToolbarItem(SvgNames.ToolbarKeyboardExtended, new Position(1, 0), isFixed: false, isEnabled: true)},
                { ToolbarButtonType.PressedCtrl, new ToolbarItem(SvgNames.ToolbarCtrl, new Position(0, 1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.PressedAlt, new ToolbarItem(SvgNames.ToolbarAlt, new Position(0, 2), isFixed: false, isEnabled: true) },

                { ToolbarButtonType.PressedTilde, new ToolbarItem("~", 5.0f, new Position(-1,-1))},
                { ToolbarButtonType.PressedSlash, new ToolbarItem("/", 5.0f, new Position(1,1)) },
                { ToolbarButtonType.PressedMinus, new ToolbarItem("-", 5.0f, new Position(1,3)) },
                { ToolbarButtonType.PressedPipe, new ToolbarItem("|", 5.0f, new Position(1,2)) },

                { ToolbarButtonType.ShowMore, new ToolbarItem(SvgNames.MoreVertical, new Position(0, 8), isFixed: true, isEnabled: true) },
                { ToolbarButtonType.Down, new ToolbarItem(SvgNames.ArrowDownMedium, new Position(0, 5)) },
                { ToolbarButtonType.Left, new ToolbarItem(SvgNames.ArrowLeftMedium, new Position(0, 4)) },
                { ToolbarButtonType.Right, new ToolbarItem(SvgNames.ArrowRightMedium, new Position(0, 6)) },
                { ToolbarButtonType.Up, new ToolbarItem(SvgNames.ArrowUpMedium, new Position(1, 5)) },

                { ToolbarButtonType.Pgup, new ToolbarItem("PgUp", 3.0f, new Position(1, 7)) },
                { ToolbarButtonType.Pgdn, new ToolbarItem("PgDn", 3.0f, new Position(0, 7)) },
                { ToolbarButtonType.Home, new ToolbarItem("Home", 3.0f, new Position(1, 4)) },
                { ToolbarButtonType.End, new ToolbarItem("End", 3.0f, new Position(1, 6)) },

                { ToolbarButtonType.Tab, new ToolbarItem("Tab", 3.0f, new Position(0, 3)) },
                { ToolbarButtonType.Esc, new ToolbarItem("Esc", 3.0f, new Position(1, 8)) },

                { ToolbarButtonType.Return, new ToolbarItem(SvgNames.KeyboardReturn, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.Backspace, new ToolbarItem(SvgNames.KeyboardBackspace, new Position(-1, -1), isFixed: false, isEnabled: true) },

                { ToolbarButtonType.Plus, new ToolbarItem("+", 5.0f, new Position(-1, -1)) },
                { ToolbarButtonType.Multiply, new ToolbarItem("*", 5.0f, new Position(-1, -1)) },
                { ToolbarButtonType.Equal, new ToolbarItem("=", 5.0f, new Position(-1, -1)) },
                { ToolbarButtonType.OpenParenthesis, new ToolbarItem("(", 5.0f, new Position(-1, -1)) },
                { ToolbarButtonType.CloseParenthesis, new ToolbarItem(")", 5.0f, new Position(-1, -1)) },
                { ToolbarButtonType.Decimal, new ToolbarItem(".", 5.0f, new Position(-1, -1)) },

                { ToolbarButtonType.Cut, new ToolbarItem(SvgNames.Cut, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.Copy, new ToolbarItem(SvgNames.Copy, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.Paste, new ToolbarItem(SvgNames.Paste, new Position(-1, -1), isFixed: false, isEnabled: true) },

                { ToolbarButtonType.Undo, new ToolbarItem(SvgNames.Undo, new Position(-1, -1), isFixed: false, isEnabled: true) },
                { ToolbarButtonType.Redo, new ToolbarItem(SvgNames.KeyboardRedo, new Position(-1, -1), isFixed: false, isEnabled: true) },
            };
            // The defaults are added into the stored dictionary rather than returned from the
            // local one. This keeps the returned object identical to the one SaveConfiguration
            // compares by reference.
            OptionManager.Options.PowershellToolbarConfiguration.AddRange(buttons);
            OptionManager.SaveOptions();
        }

        // The stored dictionary itself is returned, so caller edits change the options at once but
        // are saved only through SaveOptions.
        return OptionManager.Options.PowershellToolbarConfiguration;
    }

    public override void SaveConfiguration(Dictionary<ToolbarButtonType, ToolbarItem> configuration)
    {
        // If the caller passes back the dictionary from LoadConfiguration, it is already the
        // stored one, and clearing it would also empty the source that AddRange copies from.
        if (!ReferenceEquals(configuration, OptionManager.Options.PowershellToolbarConfiguration))
        {
            // Clearing first drops any button absent from the new configuration, rather than
            // keeping its old entry.
            OptionManager.Options.PowershellToolbarConfiguration.Clear();
            OptionManager.Options.PowershellToolbarConfiguration.AddRange(configuration);
        }
        OptionManager.SaveOptions();
    }
}
