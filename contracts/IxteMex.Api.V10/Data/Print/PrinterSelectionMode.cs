namespace IxteMex.Api.Data.Print
{
    public enum PrinterSelectionMode
    {
        ASK,
        DirectCashiers,
    }
}
