namespace IxteMex.Api.Data.Assortment
{
    public interface IBarcodeContainer
    {
        string Barcode { get; }
        IxteMex.Api.Data.Assortment.IContainer Container { get; }
    }
}
