namespace IxteMex.Api.Data.Assortment
{
    public interface IBarcodeContainer
    {
        string Barcode { get; }
        IContainer Container { get; }
    }
}
