namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Подтверждаемая сущность.
    /// </summary>
    public interface IConfirmable
    {
        /// <summary>
        /// Является подтвержденной картой по номеру?
        /// </summary>
        bool IsCardByNumber { get; }

        /// <summary>
        /// Является подтвержденной?
        /// </summary>
        bool IsConfirmed { get; }

        /// <summary>
        /// подтвердить карту по номеру
        /// </summary>
        void ConfirmCardByNumber();
    }
}
