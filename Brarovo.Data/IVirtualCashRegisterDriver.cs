namespace Brarovo.Data
{
    /// <summary>
    /// A driver of a cash register with no device of its own, which prints its cheques on a printer.
    /// </summary>
    public interface IVirtualCashRegisterDriver
    {
        IPrinterDevice PrinterDevice { get; }
    }
}
