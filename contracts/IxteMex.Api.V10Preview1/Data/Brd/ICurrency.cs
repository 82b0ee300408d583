using System.Globalization;

namespace IxteMex.Api.Data.Brd
{
    public interface ICurrency
    {
        NumberFormatInfo ToNumberFormatInfo();
        decimal GetMinimumDenomination();
        int FractionalPartLength();
        bool ShowFractionalPart { get; }
        string IsoName { get; }
        string ShortNameForGui { get; }
        string ShortName { get; }
        string CentName { get; }
        string Code { get; }
    }
}
