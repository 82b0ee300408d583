namespace IxteMex.Api.Data.Device.Tasks
{
    public enum TaxationSystem
    {
        Common,
        Simplified1,
        Simplified2,
        SingleTaxOnImputedIncome,
        SingleAgriculturalTax,
        Patent
    }
}
