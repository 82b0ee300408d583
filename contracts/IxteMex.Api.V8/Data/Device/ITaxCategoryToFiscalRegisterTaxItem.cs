using System;

namespace IxteMex.Api.Data.Device
{
    public interface ITaxCategoryToFiscalRegisterTaxItem
    {
        Guid? TaxCategoryId { get; }
        string TaxId { get; }
        decimal TaxPercent { get; }
    }
}
