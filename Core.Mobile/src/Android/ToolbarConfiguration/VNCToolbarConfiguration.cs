/*
 * Keeps the VNC toolbar layout and its gap setting in the options held by OptionManager, reached
 * through one lazily created instance. LoadConfiguration fills the stored dictionary with defaults
 * when it is null or empty, saves, and returns OptionManager.Options.VNCToolbarConfiguration.
 * SaveConfiguration copies an edited dictionary into that stored one and then saves. Callers can
 * edit what LoadConfiguration returned and pass that same object back.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Services.Android.Options;
using System;
using System.Collections.Generic;

namespace Core.Mobile.Android.ToolbarConfiguration
{
    public class VNCToolbarConfiguration : BaseToolbarConfiguration
    {
        /// <summary>
        /// Lazy&lt;T&gt; uses its thread-safe default mode here, so concurrent first reads of
        /// Instance still build only one object.
        /// </summary>
        private static readonly Lazy<VNCToolbarConfiguration> lazy = new Lazy<VNCToolbarConfiguration>(() => new VNCToolbarConfiguration());

        /// <summary>
        /// The private constructor leaves Instance as the only way to get an object.
        /// </summary>
        private VNCToolbarConfiguration() { }

        public static VNCToolbarConfiguration Instance { get => lazy.Value; }

        public override bool RemoveGapsBetweenButtons
        {
            // The setter only changes the in-memory option. It is written out by a later
            // SaveOptions call, such as the one in SaveConfiguration.
            get => OptionManager.Options.RemoveGapsBetweenVNCToolbarButtons;
            set => OptionManager.Options.RemoveGapsBetweenVNCToolbarButtons = value;
        }

        public override Dictionary<ToolbarButtonType, ToolbarItem> LoadConfiguration()
        {
            if (OptionManager.Options.VNCToolbarConfiguration.IsNullOrEmpty())
            {
                // Nine buttons get first positions (0, 0) through (0, 8), and the rest get (-1,
                // -1). Only BUTTON_AREA_8 passes true as its third argument.
                OptionManager.Options.VNCToolbarConfiguration.AddRange(new Dictionary<ToolbarButtonType, ToolbarItem>
                {
                    { ToolbarButtonType.SOFT_KEYBOARD, new ToolbarItem(SvgNames.ToolbarKeyboard, new Position(0, 0), false, true, new Position(0, 0)) },
                    { ToolbarButtonType.SPECIAL_CHARACTERS_2, new ToolbarItem(SvgNames.ToolbarKeyboardExtended, new Position(0, 1), false, true, new Position(0, 1)) },
                    { ToolbarButtonType.RIGHT_CLICK, new ToolbarItem(SvgNames.ToolbarRightClick, new Position(0, 2), false, true, new Position(0, 2)) },
                    { ToolbarButtonType.MOUSE_MODE, new ToolbarItem(SvgNames.ToolbarTouchpad, new Position(0, 3), false, true, new Position(0, 3)) },
                    { ToolbarButtonType.SPECIAL_CHARACTERS_7, new ToolbarItem(SvgNames.ToolbarCtrl, new Position(0, 4), false, true, null) },
                    { ToolbarButtonType.SPECIAL_CHARACTERS_8, new ToolbarItem(SvgNames.ToolbarAlt, new Position(0, 5), false, true, null) },
                    { ToolbarButtonType.SPECIAL_CHARACTERS_9, new ToolbarItem(SvgNames.ToolbarWin, new Position(0, 6), false, true, null) },
                    { ToolbarButtonType.SPECIAL_CHARACTERS_13, new ToolbarItem(SvgNames.ToolbarShift, new Position(0, 7), false, true, null) },
                    { ToolbarButtonType.BUTTON_AREA_8, new ToolbarItem(SvgNames.MoreVertical, new Position(0, 8), true, true, new Position(0, 5)) },

                    { ToolbarButtonType.SHORTCUT_CUT, new ToolbarItem(SvgNames.Cut, new Position(-1, -1), false, true, null) },
                    { ToolbarButtonType.SHORTCUT_COPY, new ToolbarItem(SvgNames.Copy, new Position(-1, -1), false, true, null) },
                    { ToolbarButtonType.SHORTCUT_PASTE, new ToolbarItem(SvgNames.Paste, new Position(-1, -1), false, true, null) },

                    { ToolbarButtonType.MIDDLE_CLICK, new ToolbarItem(SvgNames.ToolbarMiddleClick, new Position(-1, -1), false, true, null) },
                    { ToolbarButtonType.SHORTCUT_RETURN, new ToolbarItem(SvgNames.KeyboardReturn, new Position(-1, -1), false, true, null) },
                    { ToolbarButtonType.SHORTCUT_BACKSPACE, new ToolbarItem(SvgNames.KeyboardBackspace, new Position(-1, -1), false, true, null) },
                    { ToolbarButtonType.RECORD_SESSION, new ToolbarItem(SvgNames.ToolbarMicrophone, new Position(-1, -1), false, true, null) },

                    { ToolbarButtonType.HOME_OFFLINE_TOOLBAR_VISIBILITY, new ToolbarItem(SvgNames.Visibility, new Position(-1, -1), false, true, new Position(-1, -1)) },
                });

                // Saving right after seeding means later loads find a non-empty dictionary and
                // skip the defaults.
                OptionManager.SaveOptions(false);
            }

            return OptionManager.Options.VNCToolbarConfiguration;
        }

        public override void SaveConfiguration(Dictionary<ToolbarButtonType, ToolbarItem> configuration)
        {
            // If the caller passes back the stored dictionary itself, Clear would empty it before
            // AddRange read from it, which would lose every entry. The reference check avoids
            // that.
            if (!ReferenceEquals(configuration, OptionManager.Options.VNCToolbarConfiguration))
            {
                OptionManager.Options.VNCToolbarConfiguration.Clear();
                OptionManager.Options.VNCToolbarConfiguration.AddRange(configuration);
            }
            // This runs in both cases, so passing the stored dictionary back still saves it.
            OptionManager.SaveOptions(false);
        }
    }
}
