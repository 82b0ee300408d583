using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace Brarovo.CrossPlatformUtils
{
    /// <summary>
    /// Process facts that .NET Framework's Process does not give (the plug-in host checks who
    /// started a plug-in process, the cash server who started a hanged child).
    /// </summary>
    public static class ProcessHelper
    {
        /// <summary>
        /// The id of the process that started this one: from /proc where the system has it
        /// (Linux), else from the Windows process information.
        /// </summary>
        public static int ParentProcessId(this Process process)
        {
            var statPath = $"/proc/{process.Id}/stat";
            if (File.Exists(statPath))
            {
                // "pid (comm) state ppid ...": the name may hold spaces and parentheses, so the
                // fields are counted after its last ')'.
                var stat = File.ReadAllText(statPath);
                return int.Parse(stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1]);
            }

            var info = new ProcessBasicInformation();
            var status = NtQueryInformationProcess(process.Handle, 0, ref info, Marshal.SizeOf(info), out _);
            if (status != 0)
                throw new InvalidOperationException($"Cannot read the parent of process {process.Id} (status {status}).");
            return info.InheritedFromUniqueProcessId.ToInt32();
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct ProcessBasicInformation
        {
            public IntPtr Reserved1;
            public IntPtr PebBaseAddress;
            public IntPtr Reserved2_0;
            public IntPtr Reserved2_1;
            public IntPtr UniqueProcessId;
            public IntPtr InheritedFromUniqueProcessId;
        }

        [DllImport("ntdll.dll")]
        private static extern int NtQueryInformationProcess(IntPtr processHandle, int processInformationClass,
            ref ProcessBasicInformation processInformation, int processInformationLength, out int returnLength);
    }
}
