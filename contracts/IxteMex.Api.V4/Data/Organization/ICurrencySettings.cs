using System.Globalization;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// CurrencySettings as plug-in API V4 shows it.
    /// </summary>
    public interface ICurrencySettings
    {
        NumberFormatInfo FormatInfo { get; }
        decimal MinimumDenomination { get; }
        bool ShowFractionalPart { get; }
    }
}
