using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Brarovo.Framework.Windows
{
    /// <summary>
    /// Windows API calls (user32, kernel32) with the constants and structures they take.
    /// </summary>
    public static partial class WinApi
    {
        public enum MapType : uint
        {
            MAPVK_VK_TO_VSC = 0,
            MAPVK_VSC_TO_VK = 1
        }

        public enum VirtualKey
        {
            VK_SHIFT = 0x10,
            VK_CONTROL = 0x11,
            VK_MENU = 0x12
        }

        public enum RawInputDeviceType : uint
        {
            RIM_TYPEMOUSE = 0,
            RIM_TYPEKEYBOARD = 1,
            RIM_TYPEHID = 2
        }

        public enum RawInputDeviceInfo : uint
        {
            RIDI_DEVICENAME = 0x20000007
        }

        public const int WM_INPUT_DEVICE_CHANGE = 0x00FE;
        public const int WM_INPUT = 0x00FF;
        public const uint RID_INPUT = 0x10000003;
        public const int VK_CAPITAL = 0x14;

        /// <summary>
        /// The Flags of a RAWINPUTDEVICE record.
        /// </summary>
        [Flags]
        public enum RawInputDeviceFlags : uint
        {
            RIDEV_INPUTSINK = 0x00000100,
            RIDEV_DEVNOTIFY = 0x00002000
        }

        /// <summary>
        /// The Flags of a RAWKEYBOARD record.
        /// </summary>
        [Flags]
        public enum RawInputScanCodeFlags : ushort
        {
            RI_KEY_MAKE = 0,
            RI_KEY_BREAK = 1,
            RI_KEY_E0 = 2,
            RI_KEY_E1 = 4
        }

        [Flags]
        public enum EFileAttributes : uint
        {
            Overlapped = 0x40000000
        }

        /// <summary>
        /// RAWINPUTDEVICELIST.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RawInputDeviceList
        {
            public IntPtr Device;
            public RawInputDeviceType Type;
        }

        /// <summary>
        /// RAWINPUTDEVICE: a device class (HID usage page and usage) a window takes raw input of.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RawInputDevice
        {
            public ushort UsagePage;
            public ushort Usage;
            public RawInputDeviceFlags Flags;
            public IntPtr Target;
        }

        /// <summary>
        /// RAWINPUTHEADER.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RawInputHeader
        {
            public RawInputDeviceType Type;
            public uint Size;
            public IntPtr Device;
            public IntPtr WParam;
        }

        /// <summary>
        /// RAWKEYBOARD, which follows the header of a keyboard's raw input.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RawKeyboard
        {
            public ushort MakeCode;
            public RawInputScanCodeFlags Flags;
            public ushort Reserved;
            public ushort VKey;
            public uint Message;
            public uint ExtraInformation;
        }

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterRawInputDevices(RawInputDevice[] devices, uint numberOfDevices, uint size);

        [DllImport("user32.dll")]
        public static extern uint GetRawInputData(IntPtr rawInput, uint command, IntPtr data, ref uint size, uint headerSize);

        [DllImport("user32.dll")]
        public static extern short GetKeyState(int virtualKey);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr LoadKeyboardLayout(string layoutId, uint flags);

        [DllImport("user32.dll", EntryPoint = "MapVirtualKey")]
        private static extern uint NativeMapVirtualKey(uint code, MapType mapType);

        [DllImport("user32.dll", EntryPoint = "MapVirtualKeyEx")]
        private static extern uint NativeMapVirtualKeyEx(uint code, MapType mapType, IntPtr keyboardLayout);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "ToUnicodeEx")]
        private static extern int NativeToUnicodeEx(uint virtualKey, uint scanCode, byte[] keyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer, int bufferSize, uint flags, IntPtr keyboardLayout);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint GetRawInputDeviceInfo(IntPtr device, RawInputDeviceInfo command, StringBuilder data, ref uint size);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetRawInputDeviceList([In, Out] RawInputDeviceList[] devices, ref uint numberOfDevices, uint size);

        /// <summary>
        /// The FileAccess, FileShare and FileMode values used here equal their Win32 counterparts
        /// (FILE_READ_DATA, FILE_SHARE_*, OPEN_EXISTING...). Off Windows (Mono), where kernel32 is
        /// not there, the file is opened through FileStream with the same access, sharing and mode
        /// (the flags are Windows-only); a file that can't be opened gives an invalid handle.
        /// </summary>
        public static SafeFileHandle CreateFile(string fileName, FileAccess access, FileShare share, IntPtr securityAttributes,
            FileMode creationDisposition, uint flagsAndAttributes, IntPtr templateFile)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return CreateFileW(fileName, access, share, securityAttributes, creationDisposition, flagsAndAttributes, templateFile);
            try
            {
                var stream = new FileStream(fileName, creationDisposition, access, share);
                // The handle outlives the stream object: its finalizer must not close it.
                GC.SuppressFinalize(stream);
                return stream.SafeFileHandle;
            }
            catch (IOException)
            {
                return new SafeFileHandle(new IntPtr(-1), true);
            }
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern SafeFileHandle CreateFileW(string fileName,
            [MarshalAs(UnmanagedType.U4)] FileAccess access,
            [MarshalAs(UnmanagedType.U4)] FileShare share,
            IntPtr securityAttributes,
            [MarshalAs(UnmanagedType.U4)] FileMode creationDisposition,
            uint flagsAndAttributes,
            IntPtr templateFile);

        /// <summary>
        /// The text of the error that the last call made with SetLastError left.
        /// </summary>
        public static string GetLastErrorMessage()
        {
            return new Win32Exception(Marshal.GetLastWin32Error()).Message;
        }
    }
}
