/*
 * Converts number-setting kinds between the external device type and the API type in both
 * directions, using two lookup tables that the static constructor fills before either conversion
 * method can run.
 */
using System.Collections.Generic;
using Brarovo.Data;
using IxteMex.Api.Data.Device.Settings;


namespace IxteMex.Api.V10.Extensions
{
    public static class DeviceNumberSettingKindExtensions
    {
        static DeviceNumberSettingKindExtensions()
        {
            // Both tables hold the same three pairs, AMOUNT, INTEGER and DECIMAL, in opposite
            // directions; a new kind has to go into both for a round trip to return the starting
            // value.
            ToApiDictionary = new Dictionary<ExternalDeviceNumberSettingKind, DeviceNumberSettingKind>
            {
                { ExternalDeviceNumberSettingKind.AMOUNT, DeviceNumberSettingKind.AMOUNT },
                { ExternalDeviceNumberSettingKind.INTEGER, DeviceNumberSettingKind.INTEGER },
                { ExternalDeviceNumberSettingKind.DECIMAL, DeviceNumberSettingKind.DECIMAL }
            };

            ToBrarovoDictionary = new Dictionary<DeviceNumberSettingKind, ExternalDeviceNumberSettingKind>
            {
                { DeviceNumberSettingKind.AMOUNT, ExternalDeviceNumberSettingKind.AMOUNT },
                { DeviceNumberSettingKind.INTEGER, ExternalDeviceNumberSettingKind.INTEGER },
                { DeviceNumberSettingKind.DECIMAL, ExternalDeviceNumberSettingKind.DECIMAL }
            };
        }

        /// <summary>
        /// Plain indexer lookups here and in ConvertToBrarovo, so an unlisted kind throws
        /// KeyNotFoundException.
        /// </summary>
        public static DeviceNumberSettingKind ConvertToApi(this ExternalDeviceNumberSettingKind kind)
        {
            return ToApiDictionary[kind];
        }

        public static ExternalDeviceNumberSettingKind ConvertToBrarovo(this DeviceNumberSettingKind kind)
        {
            return ToBrarovoDictionary[kind];
        }

        private static readonly IDictionary<ExternalDeviceNumberSettingKind, DeviceNumberSettingKind> ToApiDictionary;
        private static readonly IDictionary<DeviceNumberSettingKind, ExternalDeviceNumberSettingKind> ToBrarovoDictionary;
    }
}
