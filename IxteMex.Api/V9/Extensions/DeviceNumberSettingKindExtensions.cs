extern alias IxteMexApiV9;
using System.Collections.Generic;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Device.Settings;

namespace IxteMex.Api.V9.Extensions
{
    /// <summary>
    ///     Методы расширения для конвертации значений <see cref="DeviceNumberSettingKind"/> и <see cref="ExternalDeviceNumberSettingKind"/> друг в друга.
    /// </summary>
    public static class DeviceNumberSettingKindExtensions
    {
        /// <summary>
        /// Despite its name, this table maps the external kind to the API kind. It and the reverse
        /// table below must stay exact inverses so that a round trip returns the starting value.
        /// </summary>
        private static readonly IDictionary<ExternalDeviceNumberSettingKind, DeviceNumberSettingKind> ToApiDictionary =
            new Dictionary<ExternalDeviceNumberSettingKind, DeviceNumberSettingKind>
            {
                { ExternalDeviceNumberSettingKind.AMOUNT, DeviceNumberSettingKind.AMOUNT },
                { ExternalDeviceNumberSettingKind.INTEGER, DeviceNumberSettingKind.INTEGER },
                { ExternalDeviceNumberSettingKind.DECIMAL, DeviceNumberSettingKind.DECIMAL },
            };

        /// <summary>
        /// This is the reverse of the table above. When a kind is added, it has to go into both
        /// tables, otherwise conversion in one direction throws KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<DeviceNumberSettingKind, ExternalDeviceNumberSettingKind> ToBrarovoDictionary =
            new Dictionary<DeviceNumberSettingKind, ExternalDeviceNumberSettingKind>
            {
                { DeviceNumberSettingKind.AMOUNT, ExternalDeviceNumberSettingKind.AMOUNT },
                { DeviceNumberSettingKind.INTEGER, ExternalDeviceNumberSettingKind.INTEGER },
                { DeviceNumberSettingKind.DECIMAL, ExternalDeviceNumberSettingKind.DECIMAL },
            };

        /// <summary>
        ///     Конвертировать <paramref name="kind"/> в значение  <see cref="DeviceNumberSettingKind"/>.
        /// </summary>
        /// <param name="kind">Конвертируемое значение.</param>
        /// <returns>Значение <see cref="DeviceNumberSettingKind"/>, соответствующее <paramref name="kind"/>.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        ///     <paramref name="kind"/> не является допустимым значением <see cref="ExternalDeviceNumberSettingKind" />.
        /// </exception>
        public static DeviceNumberSettingKind ConvertToApi(this ExternalDeviceNumberSettingKind kind)
        {
            return ToApiDictionary[kind];
        }

        /// <summary>
        ///     Конвертировать <paramref name="kind"/> в значение  <see cref="ExternalDeviceNumberSettingKind"/>.
        /// </summary>
        /// <param name="kind">Конвертируемое значение.</param>
        /// <returns>Значение <see cref="ExternalDeviceNumberSettingKind"/>, соответствующее <paramref name="kind"/>.</returns>
        /// <exception cref="System.Collections.Generic.KeyNotFoundException">
        ///     <paramref name="kind"/> не является допустимым значением <see cref="DeviceNumberSettingKind" />.
        /// </exception>
        public static ExternalDeviceNumberSettingKind ConvertToBrarovo(this DeviceNumberSettingKind kind)
        {
            return ToBrarovoDictionary[kind];
        }
    }
}
