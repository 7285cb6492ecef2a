/*
 * Two singleton classes give the Android SSH and Telnet toolbars their button layouts, each
 * keeping its own separate dictionary and gap flag inside OptionManager.Options. LoadConfiguration
 * returns the stored dictionary itself. If that dictionary is empty, it first fills it with a
 * fixed default set of 32 buttons and saves. SaveConfiguration either saves that same object after
 * in-place edits or replaces its contents with a different dictionary before saving. Both classes
 * share the same defaults and the same code, differing only in which option members they read and
 * write.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;
using Services.Android.Options;
using System;
using System.Collections.Generic;

namespace Core.Mobile.Android.ToolbarConfiguration
{
    /// <summary>
    /// SSH variant: every member reads or writes only the SSH-specific option members, so edits
    /// here never affect the Telnet toolbar.
    /// </summary>
    public class SSHToolbarConfiguration : BaseToolbarConfiguration
    {     
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safe mode runs the factory at most once, on the
        /// first read of Instance, so concurrent first readers still share one object.
        /// </summary>
        private static readonly Lazy<SSHToolbarConfiguration> lazy = new Lazy<SSHToolbarConfiguration>(() =>
        {
            return new SSHToolbarConfiguration();
        });

        /// <summary>
        /// Private so that Instance is the only way to obtain an object of this class.
        /// </summary>
        private SSHToolbarConfiguration()
        { }      

        public static SSHToolbarConfiguration Instance
        {
            get
            {
                return lazy.Value;
            }
        }

        /// <summary>
        /// The setter only assigns the option value and does not call OptionManager.SaveOptions
        /// itself, unlike the two configuration methods.
        /// </summary>
        public override bool RemoveGapsBetweenButtons 
        { 
            get => OptionManager.Options.RemoveGapsBetweenSSHToolbarButtons; 
            set => OptionManager.Options.RemoveGapsBetweenSSHToolbarButtons = value; 
        }

        /// <summary>
        /// Returns the live dictionary held in the options rather than a copy, so a caller that
        /// edits the result is editing the stored configuration directly.
        /// </summary>
        public override Dictionary<ToolbarButtonType, ToolbarItem> LoadConfiguration()
        {
            var configuration = OptionManager.Options.SSHToolbarConfiguration;

            // Defaults are written only when nothing is stored, so a layout that already has
            // entries never gains button types added to this list later.
            if (configuration.IsNullOrEmpty())
            {
                // Eighteen entries have a first coordinate of 0 or 1 and a second coordinate from
                // 0 to 8, each pair used once, filling two rows of nine. The other fourteen all
                // use (-1,-1), outside that range. Single-character text labels pass 5f and three-
                // or four-letter labels pass 3f. A repeated key would make this initializer throw
                // ArgumentException.
                var defaultButtonDictionary = new Dictionary<ToolbarButtonType, ToolbarItem>()
                {                
                    { ToolbarButtonType.KeyboardExtended, new ToolbarItem(SvgNames.ToolbarKeyboard, new Position(0,0)) },
                    { ToolbarButtonType.KeyboardTraditional, new ToolbarItem(SvgNames.ToolbarKeyboardExtended, new Position(1,0)) },
                    { ToolbarButtonType.ToolbarCtrl, new ToolbarItem(SvgNames.ToolbarCtrl, new Position(0,1)) },
                    { ToolbarButtonType.ToolbarAlt, new ToolbarItem(SvgNames.ToolbarAlt, new Position(0,2)) },
                    { ToolbarButtonType.TildeButton, new ToolbarItem("~", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.SlashButton, new ToolbarItem("/", 5f, new Position(1,1)) },
                    { ToolbarButtonType.UnderlineButton, new ToolbarItem("-", 5f, new Position(1,3)) },
                    { ToolbarButtonType.PipeButton, new ToolbarItem("|", 5f, new Position(1,2)) },
                    { ToolbarButtonType.MoreButton, new ToolbarItem(SvgNames.MoreVertical, new Position(0,8), isFixed:true) },                  
                    { ToolbarButtonType.DownArrowButton, new ToolbarItem(SvgNames.ArrowDownMedium, new Position(0,5)) },
                    { ToolbarButtonType.LeftArrowButton, new ToolbarItem(SvgNames.ArrowLeftMedium, new Position(0,4)) },
                    { ToolbarButtonType.RightArrowButton, new ToolbarItem(SvgNames.ArrowRightMedium, new Position(0,6)) },
                    { ToolbarButtonType.UpArrowButton, new ToolbarItem(SvgNames.ArrowUpMedium, new Position(1,5)) },
                    { ToolbarButtonType.PageUpButton, new ToolbarItem("PgUp", 3f, new Position(1,7)) },
                    { ToolbarButtonType.PageDownButton, new ToolbarItem("PgDn", 3f, new Position(0,7)) },
                    { ToolbarButtonType.HomeButton, new ToolbarItem("Home", 3f, new Position(1,4)) },
                    { ToolbarButtonType.EndButton, new ToolbarItem("End", 3f, new Position(1,6)) },
                    { ToolbarButtonType.TabButton, new ToolbarItem("Tab", 3f, new Position(0,3)) },
                    { ToolbarButtonType.EscapeButton, new ToolbarItem("Esc", 3f, new Position(1,8)) },
                    { ToolbarButtonType.EnterButton, new ToolbarItem(SvgNames.KeyboardReturn, new Position(-1,-1)) },
                    { ToolbarButtonType.DeleteButton, new ToolbarItem(SvgNames.KeyboardBackspace, new Position(-1,-1)) },
                    { ToolbarButtonType.PlusButton, new ToolbarItem("+", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.AsteriskButton, new ToolbarItem("*", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.EqualsButton, new ToolbarItem("=", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.LeftParenthesisButton, new ToolbarItem("(", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.RightParenthesisButton, new ToolbarItem(")", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.DotButton, new ToolbarItem(".", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.Cut, new ToolbarItem(SvgNames.Cut, new Position(-1,-1)) },
                    { ToolbarButtonType.Copy, new ToolbarItem(SvgNames.Copy, new Position(-1,-1)) },
                    { ToolbarButtonType.Paste, new ToolbarItem(SvgNames.Paste, new Position(-1,-1)) },
                    { ToolbarButtonType.Undo, new ToolbarItem(SvgNames.Undo, new Position(-1,-1)) },
                    { ToolbarButtonType.Redo, new ToolbarItem(SvgNames.KeyboardRedo, new Position(-1,-1)) },
                };

                // Fills the existing options dictionary instead of assigning a new one, so the
                // reference returned below is the same object the options hold.
                OptionManager.Options.SSHToolbarConfiguration.AddRange(defaultButtonDictionary);            
                // Persists the defaults straight away, so the next load finds a non-empty
                // dictionary and skips this branch.
                OptionManager.SaveOptions();
            }

            return OptionManager.Options.SSHToolbarConfiguration;
        }

        /// <summary>
        /// Clearing and refilling replaces the stored contents outright rather than merging, so any
        /// button type missing from the argument is dropped from the stored layout.
        /// </summary>
        public override void SaveConfiguration(Dictionary<ToolbarButtonType, ToolbarItem> configuration)
        {
            // When the caller passes back the object from LoadConfiguration, Clear would empty the
            // very dictionary AddRange copies from, losing every entry. In that case the in-place
            // edits are already in the options and only need saving.
            if (!ReferenceEquals(configuration, OptionManager.Options.SSHToolbarConfiguration))
            {
                OptionManager.Options.SSHToolbarConfiguration.Clear();
                OptionManager.Options.SSHToolbarConfiguration.AddRange(configuration);
            }
            // Runs on both paths, so in-place edits made to the loaded dictionary are also written
            // out.
            OptionManager.SaveOptions();
        }
    }

    /// <summary>
    /// Telnet variant: identical logic, but bound to the Telnet option members, so the two toolbars
    /// are stored and edited independently.
    /// </summary>
    public class TelnetToolbarConfiguration : BaseToolbarConfiguration
    {
        /// <summary>
        /// Same one-time, thread-safe creation as the SSH singleton, but with its own Lazy field
        /// and instance.
        /// </summary>
        private static readonly Lazy<TelnetToolbarConfiguration> lazy = new Lazy<TelnetToolbarConfiguration>(() =>
        {
            return new TelnetToolbarConfiguration();
        });

        /// <summary>
        /// Private, leaving Instance as the only way to reach this class.
        /// </summary>
        private TelnetToolbarConfiguration()
        { }      

        public static TelnetToolbarConfiguration Instance
        {
            get
            {
                return lazy.Value;
            }
        }

        /// <summary>
        /// As with SSH, assigning this does not save by itself.
        /// </summary>
        public override bool RemoveGapsBetweenButtons 
        { 
            get => OptionManager.Options.RemoveGapsBetweenTelnetToolbarButtons; 
            set => OptionManager.Options.RemoveGapsBetweenTelnetToolbarButtons = value; 
        }

        /// <summary>
        /// Returns the stored Telnet dictionary by reference, seeding and saving defaults only when
        /// it is empty.
        /// </summary>
        public override Dictionary<ToolbarButtonType, ToolbarItem> LoadConfiguration()
        {
            var configuration = OptionManager.Options.TelnetToolbarConfiguration;

            if (configuration.IsNullOrEmpty())
            {
                // Entry for entry the same as the SSH defaults, so a change meant for both
                // toolbars has to be made in both lists.
                var defaultButtonDictionary = new Dictionary<ToolbarButtonType, ToolbarItem>()
                {
                    { ToolbarButtonType.KeyboardExtended, new ToolbarItem(SvgNames.ToolbarKeyboard, new Position(0,0)) },
                    { ToolbarButtonType.KeyboardTraditional, new ToolbarItem(SvgNames.ToolbarKeyboardExtended, new Position(1,0)) },
                    { ToolbarButtonType.ToolbarCtrl, new ToolbarItem(SvgNames.ToolbarCtrl, new Position(0,1)) },
                    { ToolbarButtonType.ToolbarAlt, new ToolbarItem(SvgNames.ToolbarAlt, new Position(0,2)) },
                    { ToolbarButtonType.TildeButton, new ToolbarItem("~", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.SlashButton, new ToolbarItem("/", 5f, new Position(1,1)) },
                    { ToolbarButtonType.UnderlineButton, new ToolbarItem("-", 5f, new Position(1,3)) },
                    { ToolbarButtonType.PipeButton, new ToolbarItem("|", 5f, new Position(1,2)) },
                    { ToolbarButtonType.MoreButton, new ToolbarItem(SvgNames.MoreVertical, new Position(0,8), isFixed:true) },
                    { ToolbarButtonType.DownArrowButton, new ToolbarItem(SvgNames.ArrowDownMedium, new Position(0,5)) },
                    { ToolbarButtonType.LeftArrowButton, new ToolbarItem(SvgNames.ArrowLeftMedium, new Position(0,4)) },
                    { ToolbarButtonType.RightArrowButton, new ToolbarItem(SvgNames.ArrowRightMedium, new Position(0,6)) },
                    { ToolbarButtonType.UpArrowButton, new ToolbarItem(SvgNames.ArrowUpMedium, new Position(1,5)) },
                    { ToolbarButtonType.PageUpButton, new ToolbarItem("PgUp", 3f, new Position(1,7)) },
                    { ToolbarButtonType.PageDownButton, new ToolbarItem("PgDn", 3f, new Position(0,7)) },
                    { ToolbarButtonType.HomeButton, new ToolbarItem("Home", 3f, new Position(1,4)) },
                    { ToolbarButtonType.EndButton, new ToolbarItem("End", 3f, new Position(1,6)) },
                    { ToolbarButtonType.TabButton, new ToolbarItem("Tab", 3f, new Position(0,3)) },
                    { ToolbarButtonType.EscapeButton, new ToolbarItem("Esc", 3f, new Position(1,8)) },
                    { ToolbarButtonType.EnterButton, new ToolbarItem(SvgNames.KeyboardReturn, new Position(-1,-1)) },
                    { ToolbarButtonType.DeleteButton, new ToolbarItem(SvgNames.KeyboardBackspace, new Position(-1,-1)) },
                    { ToolbarButtonType.PlusButton, new ToolbarItem("+", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.AsteriskButton, new ToolbarItem("*", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.EqualsButton, new ToolbarItem("=", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.LeftParenthesisButton, new ToolbarItem("(", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.RightParenthesisButton, new ToolbarItem(")", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.DotButton, new ToolbarItem(".", 5f, new Position(-1,-1)) },
                    { ToolbarButtonType.Cut, new ToolbarItem(SvgNames.Cut, new Position(-1,-1)) },
                    { ToolbarButtonType.Copy, new ToolbarItem(SvgNames.Copy, new Position(-1,-1)) },
                    { ToolbarButtonType.Paste, new ToolbarItem(SvgNames.Paste, new Position(-1,-1)) },
                    { ToolbarButtonType.Undo, new ToolbarItem(SvgNames.Undo, new Position(-1,-1)) },
                    { ToolbarButtonType.Redo, new ToolbarItem(SvgNames.KeyboardRedo, new Position(-1,-1)) }

                };

                // Adds into the existing options dictionary so the returned reference matches what
                // the options hold.
                OptionManager.Options.TelnetToolbarConfiguration.AddRange(defaultButtonDictionary);         
                OptionManager.SaveOptions();
            }

            // Callers receive the stored object itself, not a copy.
            return OptionManager.Options.TelnetToolbarConfiguration;
        }

        public override void SaveConfiguration(Dictionary<ToolbarButtonType, ToolbarItem> configuration)
        {
            // Skips the clear-and-copy when handed the stored dictionary itself, since clearing
            // would wipe the source before copying.
            if (!ReferenceEquals(configuration, OptionManager.Options.TelnetToolbarConfiguration))
            {
                OptionManager.Options.TelnetToolbarConfiguration.Clear();
                OptionManager.Options.TelnetToolbarConfiguration.AddRange(configuration);
            }
            // Saves whether the contents were replaced or edited in place.
            OptionManager.SaveOptions();
        }
    }
}
