using System.Globalization;

namespace IxteMex.Api.Data.Organization
{
    public interface ICurrencySettings
    {
        NumberFormatInfo FormatInfo { get; }
        decimal MinimumDenomination { get; }
        bool ShowFractionalPart { get; }
        int FractionalPartLength { get; }
        string IsoName { get; }
        string ShortNameForGui { get; }
        string ShortName { get; }
        string CentName { get; }
        string Code { get; }
    }
}
