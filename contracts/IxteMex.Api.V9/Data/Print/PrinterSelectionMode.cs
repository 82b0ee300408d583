namespace IxteMex.Api.Data.Print
{
    public enum PrinterSelectionMode
    {
        SetupAndShowPrintDialog,
        ALL,
        CashierChoice,
        AskBillWithoutCashRegister
    }
}
