using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Taxes
{
    /// <summary>
    /// ITaxCategory of plug-in API V6 (implemented by TaxCategory).
    /// </summary>
    public interface ITaxCategory : IEntity
    {
        string Name { get; }
        decimal VatPercent { get; }
    }
}
