using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Brarovo.Framework.Windows;
using Microsoft.Win32;

namespace Brarovo.Input.Processors.Services.Keyboard
{
    /// <summary>
    /// A keyboard the raw input of Windows lists. Its hardware id is its device instance id
    /// (HID\VID_xxxx&amp;PID_yyyy\...), what a reader's DeviceId holds once chosen from this list.
    /// </summary>
    internal sealed class HardwareKeyboardDevice : IHardwareKeyboardDevice
    {
        private HardwareKeyboardDevice(IntPtr handle, string hardwareId, string deviceDescription)
        {
            Handle = handle;
            HardwareId = hardwareId;
            DeviceDescription = deviceDescription;
        }

        /// <summary>The raw input handle, which the device's key messages carry.</summary>
        public IntPtr Handle { get; }

        public string HardwareId { get; }

        public string DeviceDescription { get; }

        public bool IsConnectedTo(string deviceId)
        {
            return string.Equals(HardwareId, deviceId, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The keyboards connected now; an empty list when the system can't tell.</summary>
        public static IReadOnlyList<HardwareKeyboardDevice> Enumerate()
        {
            var result = new List<HardwareKeyboardDevice>();
            var size = (uint)Marshal.SizeOf(typeof(WinApi.RawInputDeviceList));
            var count = 0U;
            if (WinApi.GetRawInputDeviceList(null, ref count, size) != 0 || count == 0)
                return result;
            var deviceList = new WinApi.RawInputDeviceList[count];
            var listed = WinApi.GetRawInputDeviceList(deviceList, ref count, size);
            if (listed == uint.MaxValue)
                return result;
            for (var i = 0; i < listed; i++)
            {
                if (deviceList[i].Type != WinApi.RawInputDeviceType.RIM_TYPEKEYBOARD)
                    continue;
                var name = GetDeviceName(deviceList[i].Device);
                if (string.IsNullOrEmpty(name))
                    continue;
                var hardwareId = ToInstanceId(name);
                result.Add(new HardwareKeyboardDevice(deviceList[i].Device, hardwareId, GetDescription(hardwareId)));
            }
            return result;
        }

        private static string GetDeviceName(IntPtr device)
        {
            var length = 0U;
            WinApi.GetRawInputDeviceInfo(device, WinApi.RawInputDeviceInfo.RIDI_DEVICENAME, null, ref length);
            if (length == 0)
                return null;
            var name = new StringBuilder((int)length);
            return WinApi.GetRawInputDeviceInfo(device, WinApi.RawInputDeviceInfo.RIDI_DEVICENAME, name, ref length) == uint.MaxValue
                ? null
                : name.ToString();
        }

        /// <summary>\\?\HID#VID_046D&amp;PID_C31C#7&amp;1&amp;0000#{guid} gives HID\VID_046D&amp;PID_C31C\7&amp;1&amp;0000.</summary>
        private static string ToInstanceId(string deviceName)
        {
            var id = deviceName.StartsWith(@"\\?\", StringComparison.Ordinal) ? deviceName.Substring(4) : deviceName;
            var classGuid = id.LastIndexOf("#{", StringComparison.Ordinal);
            return (classGuid < 0 ? id : id.Substring(0, classGuid)).Replace('#', '\\');
        }

        /// <summary>The device's description as the device manager shows it, or the id when none is set.</summary>
        private static string GetDescription(string instanceId)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Enum\" + instanceId))
            {
                // An .inf reference comes as "@file.inf,%name%;Description".
                var description = key?.GetValue("DeviceDesc") as string;
                return string.IsNullOrEmpty(description) ? instanceId : description.Substring(description.LastIndexOf(';') + 1);
            }
        }
    }
}
