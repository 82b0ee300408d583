using System.Globalization;

namespace IxteMex.Api.Data.Organization
{
    public interface ICurrencySettings
    {
        string CentName { get; }
        string Code { get; }
        NumberFormatInfo FormatInfo { get; }
        int FractionalPartLength { get; }
        string IsoName { get; }
        decimal MinimumDenomination { get; }
        string ShortName { get; }
        string ShortNameForGui { get; }
        bool ShowFractionalPart { get; }
    }
}
