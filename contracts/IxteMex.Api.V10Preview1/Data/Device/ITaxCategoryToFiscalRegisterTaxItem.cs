using System;

namespace IxteMex.Api.Data.Device
{
    public interface ITaxCategoryToFiscalRegisterTaxItem
    {
        Guid? TaxCategoryId { get; }
        decimal TaxPercent { get; }
        string TaxId { get; }
    }
}
