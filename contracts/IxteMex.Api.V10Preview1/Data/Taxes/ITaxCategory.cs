using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Taxes
{
    public interface ITaxCategory : IEntity
    {
        string Name { get; }
        decimal VatPercent { get; }
        bool IsCalculated { get; }
    }
}
