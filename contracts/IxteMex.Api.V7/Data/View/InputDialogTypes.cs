namespace IxteMex.Api.Data.View
{
    public enum InputDialogTypes
    {
        Barcode,
        Card,
        Number,
        Number100,
        NumberZero,
        String,
        StringNumbers,
    }
}
