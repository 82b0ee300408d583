namespace IxteMex.Api.Data.Assortment
{
    public interface IBarcodeContainer
    {
        string Barcode { get; }
        Api.Data.Assortment.IContainer Container { get; }
    }
}
