using System;

namespace IxteMex.Api.Data.Orders
{
    public interface ILocalTaxInfo
    {
        String Name { get; }
        Boolean IsIncludedInPrice { get; }
        Decimal Sum { get; }
        Decimal Percent { get; }
        Decimal? VatSum { get; }
        Decimal? VatPercent { get; }
    }
}
