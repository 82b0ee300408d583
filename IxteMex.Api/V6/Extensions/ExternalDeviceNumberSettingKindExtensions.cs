/*
 * Converts number-setting kinds between the Brarovo.Data enum and the V6 API enum through two
 * fixed lookup tables that are inverses of each other. Three kinds are mapped: AMOUNT and INTEGER
 * keep their names, while Brarovo DECIMAL corresponds to API MONEY.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using IxteMexApiV6::IxteMex.Api.V6.Data.Device.Settings;
using System.Collections.Generic;

namespace IxteMex.Api.V6.Extensions
{
    public static class ExternalDeviceNumberSettingKindExtensions
    {
        private static readonly Dictionary<Brarovo.Data.ExternalDeviceNumberSettingKind, ExternalDeviceNumberSettingKind> ToApiDictionary =
            new Dictionary<Brarovo.Data.ExternalDeviceNumberSettingKind, ExternalDeviceNumberSettingKind>()
        {
            { Brarovo.Data.ExternalDeviceNumberSettingKind.AMOUNT, ExternalDeviceNumberSettingKind.AMOUNT },
            { Brarovo.Data.ExternalDeviceNumberSettingKind.INTEGER, ExternalDeviceNumberSettingKind.INTEGER },
            { Brarovo.Data.ExternalDeviceNumberSettingKind.DECIMAL, ExternalDeviceNumberSettingKind.MONEY }
        };

        /// <summary>
        /// This table must stay the exact inverse of ToApiDictionary, or a value converted one way
        /// will not come back unchanged.
        /// </summary>
        private static readonly Dictionary<ExternalDeviceNumberSettingKind, Brarovo.Data.ExternalDeviceNumberSettingKind> ToBrarovoDictionary =
            new Dictionary<ExternalDeviceNumberSettingKind, Brarovo.Data.ExternalDeviceNumberSettingKind>()
        {
            { ExternalDeviceNumberSettingKind.AMOUNT, Brarovo.Data.ExternalDeviceNumberSettingKind.AMOUNT },
            { ExternalDeviceNumberSettingKind.INTEGER, Brarovo.Data.ExternalDeviceNumberSettingKind.INTEGER },
            { ExternalDeviceNumberSettingKind.MONEY, Brarovo.Data.ExternalDeviceNumberSettingKind.DECIMAL }
        };

        public static ExternalDeviceNumberSettingKind ConvertToApi(this Brarovo.Data.ExternalDeviceNumberSettingKind kind)
        {
            // The indexer throws KeyNotFoundException for any kind outside the table; for example,
            // DECIMAL gives MONEY.
            return ToApiDictionary[kind];
        }

        public static Brarovo.Data.ExternalDeviceNumberSettingKind ConvertToBrarovo(this ExternalDeviceNumberSettingKind kind)
        {
            // This is the reverse lookup: MONEY gives DECIMAL, so a round trip returns the
            // starting kind for each of the three mapped values.
            return ToBrarovoDictionary[kind];
        }
    }
}
