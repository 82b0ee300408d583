// Stand-in for WPF's WindowsBase (see WindowsBase.csproj): message hooks, keys and the XAML type helper.
using System.Globalization;
using System.Reflection;

namespace System.Windows.Interop
{
    [Serializable]
    public struct MSG
    {
        public int message { get; set; }
    }

    public delegate void ThreadMessageEventHandler(ref MSG msg, ref bool handled);

    /// <summary>
    /// Per thread, as WPF's; no Win32 messages come under Mono, so nothing raises it.
    /// </summary>
    public static class ComponentDispatcher
    {
        [ThreadStatic]
        private static ThreadMessageEventHandler threadPreprocessMessage;

        public static event ThreadMessageEventHandler ThreadPreprocessMessage
        {
            add { threadPreprocessMessage += value; }
            remove { threadPreprocessMessage -= value; }
        }
    }
}

namespace System.Windows.Input
{
    public enum Key
    {
        None = 0, Cancel = 1, Back = 2, Tab = 3, LineFeed = 4, Clear = 5, Return = 6, Enter = 6, Pause = 7, Capital = 8, CapsLock = 8,
        KanaMode = 9, HangulMode = 9, JunjaMode = 10, FinalMode = 11, HanjaMode = 12, KanjiMode = 12, Escape = 13, ImeConvert = 14,
        ImeNonConvert = 15, ImeAccept = 16, ImeModeChange = 17, Space = 18, Prior = 19, PageUp = 19, Next = 20, PageDown = 20, End = 21,
        Home = 22, Left = 23, Up = 24, Right = 25, Down = 26, Select = 27, Print = 28, Execute = 29, Snapshot = 30, PrintScreen = 30,
        Insert = 31, Delete = 32, Help = 33, D0 = 34, D1 = 35, D2 = 36, D3 = 37, D4 = 38, D5 = 39, D6 = 40, D7 = 41, D8 = 42, D9 = 43,
        A = 44, B = 45, C = 46, D = 47, E = 48, F = 49, G = 50, H = 51, I = 52, J = 53, K = 54, L = 55, M = 56, N = 57, O = 58, P = 59,
        Q = 60, R = 61, S = 62, T = 63, U = 64, V = 65, W = 66, X = 67, Y = 68, Z = 69, LWin = 70, RWin = 71, Apps = 72, Sleep = 73,
        NumPad0 = 74, NumPad1 = 75, NumPad2 = 76, NumPad3 = 77, NumPad4 = 78, NumPad5 = 79, NumPad6 = 80, NumPad7 = 81, NumPad8 = 82,
        NumPad9 = 83, Multiply = 84, Add = 85, Separator = 86, Subtract = 87, Decimal = 88, Divide = 89, F1 = 90, F2 = 91, F3 = 92,
        F4 = 93, F5 = 94, F6 = 95, F7 = 96, F8 = 97, F9 = 98, F10 = 99, F11 = 100, F12 = 101, F13 = 102, F14 = 103, F15 = 104, F16 = 105,
        F17 = 106, F18 = 107, F19 = 108, F20 = 109, F21 = 110, F22 = 111, F23 = 112, F24 = 113, NumLock = 114, Scroll = 115,
        LeftShift = 116, RightShift = 117, LeftCtrl = 118, RightCtrl = 119, LeftAlt = 120, RightAlt = 121, BrowserBack = 122,
        BrowserForward = 123, BrowserRefresh = 124, BrowserStop = 125, BrowserSearch = 126, BrowserFavorites = 127, BrowserHome = 128,
        VolumeMute = 129, VolumeDown = 130, VolumeUp = 131, MediaNextTrack = 132, MediaPreviousTrack = 133, MediaStop = 134,
        MediaPlayPause = 135, LaunchMail = 136, SelectMedia = 137, LaunchApplication1 = 138, LaunchApplication2 = 139, Oem1 = 140,
        OemSemicolon = 140, OemPlus = 141, OemComma = 142, OemMinus = 143, OemPeriod = 144, Oem2 = 145, OemQuestion = 145, Oem3 = 146,
        OemTilde = 146, AbntC1 = 147, AbntC2 = 148, Oem4 = 149, OemOpenBrackets = 149, Oem5 = 150, OemPipe = 150, Oem6 = 151,
        OemCloseBrackets = 151, Oem7 = 152, OemQuotes = 152, Oem8 = 153, Oem102 = 154, OemBackslash = 154, ImeProcessed = 155,
        System = 156, OemAttn = 157, DbeAlphanumeric = 157, OemFinish = 158, DbeKatakana = 158, OemCopy = 159, DbeHiragana = 159,
        OemAuto = 160, DbeSbcsChar = 160, OemEnlw = 161, DbeDbcsChar = 161, OemBackTab = 162, DbeRoman = 162, Attn = 163,
        DbeNoRoman = 163, CrSel = 164, DbeEnterWordRegisterMode = 164, ExSel = 165, DbeEnterImeConfigureMode = 165, EraseEof = 166,
        DbeFlushString = 166, Play = 167, DbeCodeInput = 167, Zoom = 168, DbeNoCodeInput = 168, NoName = 169, DbeDetermineString = 169,
        Pa1 = 170, DbeEnterDialogConversionMode = 170, OemClear = 171, DeadCharProcessed = 172,
    }

    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8,
    }

    public static class KeyInterop
    {
        // Runs of Win32 virtual-key codes (first, last) that map onto runs of keys from the given one.
        private static readonly (int First, int Last, Key Key)[] Runs =
        {
            (0x03, 0x03, Key.Cancel), (0x08, 0x09, Key.Back), (0x0C, 0x0D, Key.Clear), (0x10, 0x10, Key.LeftShift),
            (0x11, 0x11, Key.LeftCtrl), (0x12, 0x12, Key.LeftAlt), (0x13, 0x15, Key.Pause), (0x17, 0x19, Key.JunjaMode),
            (0x1B, 0x2F, Key.Escape), (0x30, 0x39, Key.D0), (0x41, 0x5A, Key.A), (0x5B, 0x5D, Key.LWin), (0x5F, 0x5F, Key.Sleep),
            (0x60, 0x87, Key.NumPad0), (0x90, 0x91, Key.NumLock), (0xA0, 0xB7, Key.LeftShift), (0xBA, 0xC2, Key.Oem1),
            (0xDB, 0xDF, Key.Oem4), (0xE2, 0xE2, Key.Oem102), (0xE5, 0xE5, Key.ImeProcessed), (0xF0, 0xFE, Key.OemAttn),
        };

        public static Key KeyFromVirtualKey(int virtualKey)
        {
            foreach (var run in Runs)
                if (virtualKey >= run.First && virtualKey <= run.Last)
                    return run.Key + (virtualKey - run.First);
            return Key.None;
        }

        /// <summary>
        /// The last run wins, so the left keys give VK_LSHIFT, VK_LCONTROL and VK_LMENU.
        /// </summary>
        public static int VirtualKeyFromKey(Key key)
        {
            var virtualKey = 0;
            foreach (var run in Runs)
                if (key >= run.Key && key <= run.Key + (run.Last - run.First))
                    virtualKey = run.First + (key - run.Key);
            return virtualKey;
        }
    }
}

namespace System.Windows.Markup
{
    public abstract class InternalTypeHelper
    {
        protected InternalTypeHelper()
        {
        }

        protected internal abstract object CreateInstance(Type type, CultureInfo culture);

        protected internal abstract object GetPropertyValue(PropertyInfo propertyInfo, object target, CultureInfo culture);

        protected internal abstract void SetPropertyValue(PropertyInfo propertyInfo, object target, object value, CultureInfo culture);

        protected internal abstract Delegate CreateDelegate(Type delegateType, object target, string handler);

        protected internal abstract void AddEventHandler(EventInfo eventInfo, object target, Delegate handler);
    }
}
