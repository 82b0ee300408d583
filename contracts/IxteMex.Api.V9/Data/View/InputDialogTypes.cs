namespace IxteMex.Api.Data.View
{
    public enum InputDialogTypes
    {
        NotIn,
        Card,
        Number,
        NumberOrCard,
        BarCode,
        ConvertToBrarovoInputType
    }
}
