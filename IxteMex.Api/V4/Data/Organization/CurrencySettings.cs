extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
namespace IxteMex.Api.V4.Data.Organization
{
    using System;
    using System.Globalization;

    /// <summary>
    ///     Настройки валюты.
    /// </summary>
    [Serializable]
    internal sealed class CurrencySettings : ICurrencySettings
    {

        public NumberFormatInfo FormatInfo { get; set; }

        public decimal MinimumDenomination { get; set; }

        public bool ShowFractionalPart { get; set; }
    }
}
