/*
 * Holds how money amounts are shown: a number format, the smallest denomination used for rounding,
 * and whether to show the fractional part. It serializes these three values by key through
 * ISerializable.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// Настройки валюты
    /// </summary>
    [Serializable]
    internal sealed class CurrencySettings : ICurrencySettings, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="CurrencySettings"/>.
        /// </summary>
        public CurrencySettings()
        {}

        /// <summary>
        /// Формат суммы
        /// </summary>
        public NumberFormatInfo FormatInfo { get; set; }

        /// <summary>
        /// Минимальный номинал валюты для округления сумм
        /// </summary>
        public decimal MinimumDenomination { get; set; }

        /// <summary>
        /// Следует ли отображать знаки после запятой
        /// </summary>
        public bool ShowFractionalPart { get; set; }

        private CurrencySettings(SerializationInfo info, StreamingContext context)
        {
            // The NumberFormatInfo is stored as a whole object, so its separators and symbols come
            // back as written, not from the culture of the reading machine.
            FormatInfo = (NumberFormatInfo)info.GetValue("FormatInfo", typeof(NumberFormatInfo));
            // It is stored with the decimal overload, so a value such as 0.50 keeps its exact
            // decimal digits instead of passing through a double.
            MinimumDenomination = (decimal)info.GetValue("MinimumDenomination", typeof(decimal));
            ShowFractionalPart = (bool)info.GetValue("ShowFractionalPart", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("FormatInfo", FormatInfo);
            info.AddValue("MinimumDenomination", MinimumDenomination);
            info.AddValue("ShowFractionalPart", ShowFractionalPart);
        }
    }
}
