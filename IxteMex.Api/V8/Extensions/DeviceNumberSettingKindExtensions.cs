/*
 * Converts the number setting kind (amount, integer or decimal) of an external device setting
 * between the server and V8 API enums through two lookup tables.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;
using BrarovoDeviceNumberSettingKind = Brarovo.Data.ExternalDeviceNumberSettingKind;
using ApiDeviceSettingKindMode = IxteMexApiV8::IxteMex.Api.Data.Device.Settings.DeviceNumberSettingKind;

namespace IxteMex.Api.V8.Extensions
{
    public static class DeviceNumberSettingKindExtensions
    {
        private static readonly Dictionary<BrarovoDeviceNumberSettingKind, ApiDeviceSettingKindMode>
            ToApiDictionary = new Dictionary<BrarovoDeviceNumberSettingKind, ApiDeviceSettingKindMode>
            {
                { BrarovoDeviceNumberSettingKind.AMOUNT, ApiDeviceSettingKindMode.AMOUNT },
                { BrarovoDeviceNumberSettingKind.INTEGER, ApiDeviceSettingKindMode.INTEGER },
                { BrarovoDeviceNumberSettingKind.DECIMAL, ApiDeviceSettingKindMode.DECIMAL }
            };

        /// <summary>
        /// Written by hand as the mirror of ToApiDictionary rather than derived from it. A kind
        /// added to one table must also be added to the other, or converting back fails for it.
        /// </summary>
        private static readonly Dictionary<ApiDeviceSettingKindMode, BrarovoDeviceNumberSettingKind>
            ToBrarovoDictionary = new Dictionary<ApiDeviceSettingKindMode, BrarovoDeviceNumberSettingKind>
            {
                { ApiDeviceSettingKindMode.AMOUNT, BrarovoDeviceNumberSettingKind.AMOUNT },
                { ApiDeviceSettingKindMode.INTEGER, BrarovoDeviceNumberSettingKind.INTEGER },
                { ApiDeviceSettingKindMode.DECIMAL, BrarovoDeviceNumberSettingKind.DECIMAL }
            };

        public static ApiDeviceSettingKindMode ConvertToApi(this BrarovoDeviceNumberSettingKind kind)
        {
            // An unlisted kind throws KeyNotFoundException, and the same holds for
            // ConvertToBrarovo.
            return ToApiDictionary[kind];
        }

        public static BrarovoDeviceNumberSettingKind ConvertToBrarovo(this ApiDeviceSettingKindMode kind)
        {
            return ToBrarovoDictionary[kind];
        }
    }
}
