namespace IxteMex.Api.Print
{
    /// <summary>
    /// Kind of printer behind a handle PrinterService gives to add-ins. Bill, document, sticker and
    /// dish printers belong to a restaurant section; receipt and report printers do not.
    /// </summary>
    enum PrinterType
    {
        Document,
        Sticker,
        Bill,
        ReceiptCheque,
        Report,
        Dish
    }
}
