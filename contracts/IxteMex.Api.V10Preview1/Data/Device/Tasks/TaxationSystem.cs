namespace IxteMex.Api.Data.Device.Tasks
{
    public enum TaxationSystem
    {
        COMMON,
        PATENT,
        SIMPLIFIED1,
        SIMPLIFIED2,
        SINGLEAGRICULTURALTAX,
        SINGLETAXONIMPUTEDINCOME,
        Common,
        Simplified1,
        Simplified2,
        SingleTaxOnImputedIncome,
        SingleAgriculturalTax,
        Patent,
        SINGLE_TAX_ON_IMPUTED_INCOME,
        SINGLE_AGRICULTURAL_TAX,
    }
}
