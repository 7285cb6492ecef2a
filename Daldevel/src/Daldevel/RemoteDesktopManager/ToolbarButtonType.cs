namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// A session toolbar button. Layouts are saved by name (Enum.ToString) and read back with
    /// Enum.Parse; the toolbar files spell one button several ways, and those spellings share one
    /// value. Enum.ToString gives the first listed spelling for all but Cut, Copy,
    /// PressedMiddleClick, Left, Right, Home and OpenParenthesis (the runtime looks duplicate
    /// values up by binary search, so no layout of 83 names gives the first spelling for every
    /// button); whichever spelling is saved, Enum.Parse reads back the same button.
    /// KeyboardExtended is the plain keyboard in the SSH and Telnet layouts and the extended one
    /// elsewhere, and stays one member.
    /// </summary>
    public enum ToolbarButtonType
    {
        Right = 0,
        RightArrowButton = Right,
        RemoteControlMode = 1,
        MOUSE_MODE = RemoteControlMode,
        Pgdn = 2,
        PageDownButton = Pgdn,
        PressedCtrl = 3,
        SPECIAL_CHARACTERS_7 = PressedCtrl,
        ToolbarCtrl = PressedCtrl,
        ShowMore = 4,
        BUTTON_AREA_8 = ShowMore,
        MoreButton = ShowMore,
        Pgup = 5,
        PageUpButton = Pgup,
        PressedShift = 6,
        SPECIAL_CHARACTERS_13 = PressedShift,
        OpenParenthesis = 7,
        LeftParenthesisButton = OpenParenthesis,
        Esc = 8,
        EscapeButton = Esc,
        Multiply = 9,
        AsteriskButton = Multiply,
        PressedMinus = 10,
        UnderlineButton = PressedMinus,
        KeyboardTraditional = 11,
        Screenshot = 12,
        HOME_OFFLINE_TOOLBAR_VISIBILITY = Screenshot,
        Tab = 13,
        TabButton = Tab,
        SendSas = 14,
        PressedSlash = 15,
        SlashButton = PressedSlash,
        Backspace = 16,
        SHORTCUT_BACKSPACE = Backspace,
        DeleteButton = Backspace,
        Plus = 17,
        PlusButton = Plus,
        Home = 18,
        HomeButton = Home,
        PressedTilde = 19,
        TildeButton = PressedTilde,
        Microphone = 20,
        RECORD_SESSION = Microphone,
        Return = 21,
        SHORTCUT_RETURN = Return,
        EnterButton = Return,
        PressedAlt = 22,
        SPECIAL_CHARACTERS_8 = PressedAlt,
        ToolbarAlt = PressedAlt,
        End = 23,
        EndButton = End,
        PressedWin = 24,
        SPECIAL_CHARACTERS_9 = PressedWin,
        Redo = 25,
        Equal = 26,
        EqualsButton = Equal,
        Decimal = 27,
        DotButton = Decimal,
        Copy = 28,
        SHORTCUT_COPY = Copy,
        Down = 29,
        DownArrowButton = Down,
        Keyboard = 30,
        SOFT_KEYBOARD = Keyboard,
        CloseParenthesis = 31,
        RightParenthesisButton = CloseParenthesis,
        Left = 32,
        LeftArrowButton = Left,
        Cut = 33,
        SHORTCUT_CUT = Cut,
        Paste = 34,
        SHORTCUT_PASTE = Paste,
        KeyboardExtended = 35,
        SPECIAL_CHARACTERS_2 = KeyboardExtended,
        Clipboard = 36,
        RIGHT_CLICK = Clipboard,
        Undo = 37,
        Up = 38,
        UpArrowButton = Up,
        PressedMiddleClick = 39,
        MIDDLE_CLICK = PressedMiddleClick,
        PressedPipe = 40,
        PipeButton = PressedPipe
    }

    public enum ToolbarOrientation
    {
        Auto
    }
}
