using System.Globalization;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// ICurrencySettings of plug-in API V5 (implemented by CurrencySettings).
    /// </summary>
    public interface ICurrencySettings
    {
        NumberFormatInfo FormatInfo { get; }
        decimal MinimumDenomination { get; }
        bool ShowFractionalPart { get; }
    }
}
