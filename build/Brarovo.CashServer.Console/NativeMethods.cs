using System;
using System.Runtime.InteropServices;

namespace Brarovo.CashServer.Console
{
    /// <summary>
    /// Console window calls of the console program: the Ctrl+C/close handler and hiding the window.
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

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool SetConsoleCtrlHandler(HandlerRoutine handler, [MarshalAs(UnmanagedType.Bool)] bool add);

        [DllImport("kernel32.dll")]
        internal static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        internal static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
    }
}
