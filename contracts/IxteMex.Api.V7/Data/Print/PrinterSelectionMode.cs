namespace IxteMex.Api.Data.Print
{
    public enum PrinterSelectionMode
    {
        ASK_ABOUT_EACH,
        PRINT_ON_FRONTOFFICE,
    }
}
