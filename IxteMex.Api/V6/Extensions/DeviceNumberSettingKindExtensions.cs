extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System.Collections.Generic;
using IxteMexApiV6::IxteMex.Api.Data.Device.Settings;
using Brarovo.Data;

namespace IxteMex.Api.V6.Extensions
{
    /// <summary>
    /// Набор расширений типа <see cref="DeviceNumberSettingKind"/>.
    /// </summary>
    public static class DeviceNumberSettingKindExtensions
    {
        /// <summary>
        /// Словарь соответствия значении в <see cref="ExternalDeviceNumberSettingKind"/> и <see cref="DeviceNumberSettingKind"/>.
        /// </summary>
        private static readonly Dictionary<ExternalDeviceNumberSettingKind, DeviceNumberSettingKind> ToApiDictionary =
            new Dictionary<ExternalDeviceNumberSettingKind, DeviceNumberSettingKind>
        {
            { ExternalDeviceNumberSettingKind.AMOUNT, DeviceNumberSettingKind.AMOUNT },
            { ExternalDeviceNumberSettingKind.INTEGER, DeviceNumberSettingKind.INTEGER },
            { ExternalDeviceNumberSettingKind.DECIMAL, DeviceNumberSettingKind.DECIMAL }
        };

        /// <summary>
        /// Словарь соответствия значении в <see cref="DeviceNumberSettingKind"/> и <see cref="ExternalDeviceNumberSettingKind"/>.
        /// </summary>
        private static readonly Dictionary<DeviceNumberSettingKind, ExternalDeviceNumberSettingKind> ToBrarovoDictionary =
            new Dictionary<DeviceNumberSettingKind, ExternalDeviceNumberSettingKind>
        {
            { DeviceNumberSettingKind.AMOUNT, ExternalDeviceNumberSettingKind.AMOUNT },
            { DeviceNumberSettingKind.INTEGER, ExternalDeviceNumberSettingKind.INTEGER },
            { DeviceNumberSettingKind.DECIMAL, ExternalDeviceNumberSettingKind.DECIMAL }
        };

        /// <summary>
        /// Преобразует из внутреннего формата в формат API.
        /// </summary>
        /// <param name="kind"><see cref="ExternalDeviceNumberSettingKind"/>.</param>
        /// <returns><see cref="DeviceNumberSettingKind"/>.</returns>
        public static DeviceNumberSettingKind ConvertToApi(this ExternalDeviceNumberSettingKind kind)
        {
            // An unmapped kind throws KeyNotFoundException.
            return ToApiDictionary[kind];
        }

        /// <summary>
        /// Преобразует из формата API во внутренний формат.
        /// </summary>
        /// <param name="kind"><see cref="DeviceNumberSettingKind"/>.</param>
        /// <returns><see cref="ExternalDeviceNumberSettingKind"/>.</returns>
        public static ExternalDeviceNumberSettingKind ConvertToBrarovo(this DeviceNumberSettingKind kind)
        {
            // An unmapped kind throws KeyNotFoundException.
            return ToBrarovoDictionary[kind];
        }
    }
}
