using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Brarovo.Framework.Common
{
    /// <summary>Runtime memory housekeeping of a long-running process.</summary>
    public static class ClrHelper
    {
        /// <summary>
        /// Collects garbage and runs the pending finalizers (after start-up has loaded everything);
        /// on Windows also gives the freed pages of the working set back to the system.
        /// </summary>
        public static void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                using (var process = Process.GetCurrentProcess())
                    SetProcessWorkingSetSize(process.Handle, new IntPtr(-1), new IntPtr(-1));
            }
        }

        [DllImport("kernel32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetProcessWorkingSetSize(IntPtr process, IntPtr minimumWorkingSetSize, IntPtr maximumWorkingSetSize);
    }
}
