namespace IxteMex.Api.Data.Common
{
    public interface ITaxCategoryToFiscalRegisterTaxItem
    {
    }
}
