namespace IxteMex.Api.Data.Print
{
    public enum PrinterSelectionMode
    {
        ASK,
        DirectCashiers,
        CURRENT_STATION,
        CURRENT_KKM,
    }
}
