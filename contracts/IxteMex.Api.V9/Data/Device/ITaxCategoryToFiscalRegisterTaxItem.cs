namespace IxteMex.Api.Data.Device
{
    public interface ITaxCategoryToFiscalRegisterTaxItem
    {
    }
}
