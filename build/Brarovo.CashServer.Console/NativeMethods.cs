using System;
using System.Runtime.InteropServices;

namespace Brarovo.CashServer.Console
{
    /// <summary>
    /// Console window calls of the console program: the Ctrl+C/close handler and hiding the window
    /// (Windows calls; elsewhere the handler gets Ctrl+C through Console.CancelKeyPress).
    /// Kept in the program: a Brarovo.CashServer.Console namespace in the library would hide
    /// System.Console from every Brarovo.CashServer.* file.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Called by the system on a console control event; true marks the event handled.
        /// </summary>
        internal delegate bool HandlerRoutine(CtrlType sig);

        /// <summary>
        /// The console control events (wincon.h CTRL_*_EVENT).
        /// </summary>
        internal enum CtrlType
        {
            CtrlCEvent = 0,
            CtrlBreakEvent = 1,
            ConsoleCloseEvent = 2,
            LogoffEvent = 5,
            ShutdownEvent = 6
        }

        private static readonly bool IsWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;

        /// <summary>
        /// The handler given to SetConsoleCtrlHandler off Windows, where no console API is: Ctrl+C and
        /// Ctrl+Break come as Console.CancelKeyPress (Mono raises it on SIGINT from a terminal).
        /// </summary>
        private static ConsoleCancelEventHandler cancelKeyPress;

        internal static bool SetConsoleCtrlHandler(HandlerRoutine handler, bool add)
        {
            if (IsWindows)
                return SetConsoleCtrlHandlerNative(handler, add);
            if (cancelKeyPress != null)
                System.Console.CancelKeyPress -= cancelKeyPress;
            cancelKeyPress = null;
            if (add)
            {
                cancelKeyPress = (sender, e) => e.Cancel = handler(
                    e.SpecialKey == ConsoleSpecialKey.ControlBreak ? CtrlType.CtrlBreakEvent : CtrlType.CtrlCEvent);
                System.Console.CancelKeyPress += cancelKeyPress;
            }
            return true;
        }

        /// <summary>No console window off Windows: zero, which ShowWindow leaves alone.</summary>
        internal static IntPtr GetConsoleWindow() => IsWindows ? GetConsoleWindowNative() : IntPtr.Zero;

        internal static bool ShowWindow(IntPtr hWnd, int nCmdShow) => hWnd != IntPtr.Zero && ShowWindowNative(hWnd, nCmdShow);

        [DllImport("kernel32.dll", EntryPoint = "SetConsoleCtrlHandler")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetConsoleCtrlHandlerNative(HandlerRoutine handler, [MarshalAs(UnmanagedType.Bool)] bool add);

        [DllImport("kernel32.dll", EntryPoint = "GetConsoleWindow")]
        private static extern IntPtr GetConsoleWindowNative();

        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ShowWindowNative(IntPtr hWnd, int nCmdShow);
    }
}
