namespace Brarovo.CashServer.Services.Api
{
    /// <summary>
    /// The value a user entered in an input dialog opened for a plug-in (barcode, card, number, phone, text).
    /// </summary>
    public interface IInputResult
    {
    }
}
