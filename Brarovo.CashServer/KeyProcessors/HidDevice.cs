/*
 * Finds raw-input devices attached to the machine and turns each HID or keyboard entry into an
 * object holding its raw-input handle and the vendor and product IDs parsed from its device name.
 * EnumerateDevices gets the raw device list from Windows and keeps the HID and keyboard entries.
 * It passes each handle to FromHandle, which reads the device name and drops any device whose name
 * does not match the path pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Windows;

namespace Brarovo.CashServer.KeyProcessors
{
    /// <summary>
    /// HID-устройство.
    /// </summary>
    public sealed class HidDevice
    {
        private const string VendorIdGroupName = "VendorId";
        private const string ProductIdGroupName = "ProductId";
        /// <summary>
        /// The pattern matches names such as \\?\HID#VID_1234&amp;PID_ABCD. USB, HID, VID_ and PID_
        /// must be upper case, but the four hex digits may be in either case. The match is not
        /// anchored, so text after the product ID is ignored.
        /// </summary>
        private static readonly string DevicePathPattern =
            string.Format(@"\\\\\?\\(USB|HID)#VID_(?<{0}>[0-9a-fA-F]{{4}})&PID_(?<{1}>[0-9a-fA-F]{{4}})",
                VendorIdGroupName, ProductIdGroupName);

        private static readonly Regex DevicePathRegex = new Regex(DevicePathPattern, RegexOptions.Compiled);

        // создать через метод <see cref="EnumerateDevices"/> или <see cref="FromHandle"/>
        private HidDevice(IntPtr handle, uint vendorId, uint productId)
        {
            Handle = handle;
            VendorId = vendorId;
            ProductId = productId;
        }

        /// <summary>
        /// Создать объект устройства.
        /// </summary>
        /// <param name="deviceHandle">Дескриптор устройства, полученный из raw input message.</param>
        private static HidDevice FromHandle(IntPtr deviceHandle)
        {
            // получить имя устройства
            var bufferSize = 0U;
            // The first call passes no buffer, so Windows only writes the required name size into
            // bufferSize. A size of zero means there is no name, and the device is skipped.
            WinApi.GetRawInputDeviceInfo(deviceHandle,
                WinApi.RawInputDeviceInfo.RIDI_DEVICENAME, null, ref bufferSize);
            if (bufferSize == 0) // ну и хрен с ним
                return null;
            var dev = new StringBuilder((int) bufferSize);
            // The second call fills a builder of exactly that capacity. A return of uint.MaxValue
            // signals failure, and the device is skipped.
            if (WinApi.GetRawInputDeviceInfo(deviceHandle,
                    WinApi.RawInputDeviceInfo.RIDI_DEVICENAME, dev, ref bufferSize) == uint.MaxValue)
                return null;

            var match = DevicePathRegex.Match(dev.ToString());
            if (match.Success)
            {
                // получить VID, PID устройства
                var vendorId = Convert.ToUInt32(match.Groups[VendorIdGroupName].Value, 16);
                var productId = Convert.ToUInt32(match.Groups[ProductIdGroupName].Value, 16);
                return new HidDevice(deviceHandle, vendorId, productId);
            }
            return null;
        }

        /// <summary>
        /// Перечислить все HID-устройства, подключённые к компьютеру.
        /// </summary>
        /// <returns>Список объектов HID-устройств.</returns>
        public static IEnumerable<HidDevice> EnumerateDevices()
        {
            var deviceListSize = Marshal.SizeOf(typeof (WinApi.RawInputDeviceList));
            var numberOfDevices = 0U;
            // With a null array this call only reports the device count, and any nonzero return
            // gives an empty list.
            if (WinApi.GetRawInputDeviceList(null, ref numberOfDevices, (uint) deviceListSize) != 0)
                return Enumerable.Empty<HidDevice>().ToList();

            var rawDeviceList = new WinApi.RawInputDeviceList[numberOfDevices];
            WinApi.GetRawInputDeviceList(rawDeviceList, ref numberOfDevices, (uint) deviceListSize);
            // The query is deferred, so FromHandle runs only while the caller enumerates. A caller
            // that stops early, such as FirstOrDefault, reads no names for the later devices.
            return
                from rawDevice in rawDeviceList
                where rawDevice.Type.In(
                    WinApi.RawInputDeviceType.RIM_TYPEHID,
                    WinApi.RawInputDeviceType.RIM_TYPEKEYBOARD)
                select FromHandle(rawDevice.Device)
                into hidDevice
                where hidDevice != null
                select hidDevice
                    into hidDevice
                    select hidDevice;
        }

        public override string ToString()
        {
            return string.Format("Handle={0}, VendorId={1}, ProductId={2}", Handle, VendorId, ProductId);
        }

        #region properties

        #region property: Handle

        public IntPtr Handle { get; private set; }

        #endregion

        #region property: VendorId

        public uint VendorId { get; private set; }

        #endregion

        #region property: ProductId

        public uint ProductId { get; private set; }

        #endregion

        #endregion
    }
}
