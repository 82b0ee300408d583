namespace IxteMex.Api.Data.View
{
    public enum InputDialogTypes
    {
        Card,
        Number,
        NumberOrCard,
        BarCode
    }
}
