using System.Globalization;

namespace IxteMex.Api.Data.Organization
{
    public interface ICurrencySettings
    {
        NumberFormatInfo FormatInfo { get; }
        decimal MinimumDenomination { get; }
        bool ShowFractionalPart { get; }
    }
}
