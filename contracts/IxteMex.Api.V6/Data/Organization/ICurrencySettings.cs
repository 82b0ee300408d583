using System.Globalization;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// ICurrencySettings of plug-in API V6 (implemented by CurrencySettings).
    /// </summary>
    public interface ICurrencySettings
    {
        NumberFormatInfo FormatInfo { get; }
        decimal MinimumDenomination { get; }
        bool ShowFractionalPart { get; }
    }
}
