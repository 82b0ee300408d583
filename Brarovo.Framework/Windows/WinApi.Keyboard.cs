// WinApi's keyboard-layout calls; off Windows (no user32) the US layout stands in for the system's layouts.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Brarovo.Framework.Windows
{
    public static partial class WinApi
    {
        private static readonly bool HasUser32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

        // Off Windows there is no user32 and no keyboard layout of the system's: the US layout stands in
        // for every layout. A key's virtual key, its scan code, and its plain and shifted characters.
        private static readonly uint[] UsVirtualKeys = {
            0xC0, 0x31, 0x32, 0x33, 0x34, 0x35, 0x36, 0x37, 0x38, 0x39, 0x30, 0xBD, 0xBB, 0x51, 0x57, 0x45, 0x52,
            0x54, 0x59, 0x55, 0x49, 0x4F, 0x50, 0xDB, 0xDD, 0x41, 0x53, 0x44, 0x46, 0x47, 0x48, 0x4A, 0x4B, 0x4C,
            0xBA, 0xDE, 0xDC, 0x5A, 0x58, 0x43, 0x56, 0x42, 0x4E, 0x4D, 0xBC, 0xBE, 0xBF, 0x20, 0xE2
        };
        private static readonly uint[] UsScanCodes = {
            0x29, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x10, 0x11, 0x12, 0x13,
            0x14, 0x15, 0x16, 0x17, 0x18, 0x19, 0x1A, 0x1B, 0x1E, 0x1F, 0x20, 0x21, 0x22, 0x23, 0x24, 0x25, 0x26,
            0x27, 0x28, 0x2B, 0x2C, 0x2D, 0x2E, 0x2F, 0x30, 0x31, 0x32, 0x33, 0x34, 0x35, 0x39, 0x56
        };
        private const string UsCharacters = "`~1!2@3#4$5%6^7&8*9(0)-_=+qQwWeErRtTyYuUiIoOpP[{]}aAsSdDfFgGhHjJkKlL;:'\"\\|zZxXcCvVbBnNmM,<.>/?  \\|";

        public static uint MapVirtualKey(uint code, MapType mapType) =>
            HasUser32 ? NativeMapVirtualKey(code, mapType) : MapUsKey(code, mapType);

        public static uint MapVirtualKeyEx(uint code, MapType mapType, IntPtr keyboardLayout) =>
            HasUser32 ? NativeMapVirtualKeyEx(code, mapType, keyboardLayout) : MapUsKey(code, mapType);

        public static int ToUnicodeEx(uint virtualKey, uint scanCode, byte[] keyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder buffer, int bufferSize, uint flags, IntPtr keyboardLayout)
        {
            if (HasUser32)
                return NativeToUnicodeEx(virtualKey, scanCode, keyState, buffer, bufferSize, flags, keyboardLayout);
            var index = Array.IndexOf(UsVirtualKeys, virtualKey);
            // The US layout has no AltGr (Ctrl+Alt) characters.
            if (index < 0 || Pressed(keyState, VirtualKey.VK_CONTROL) && Pressed(keyState, VirtualKey.VK_MENU))
                return 0;
            buffer.Clear().Append(UsCharacters[2 * index + (Pressed(keyState, VirtualKey.VK_SHIFT) ? 1 : 0)]);
            return 1;
        }

        private static bool Pressed(byte[] keyState, VirtualKey key) => (keyState[(int)key] & 0x80) != 0;

        /// <summary>0 for a code with no translation, as user32 answers.</summary>
        private static uint MapUsKey(uint code, MapType mapType)
        {
            var from = mapType == MapType.MAPVK_VK_TO_VSC ? UsVirtualKeys : UsScanCodes;
            var to = mapType == MapType.MAPVK_VK_TO_VSC ? UsScanCodes : UsVirtualKeys;
            var index = Array.IndexOf(from, code);
            return index < 0 ? 0 : to[index];
        }
    }
}
