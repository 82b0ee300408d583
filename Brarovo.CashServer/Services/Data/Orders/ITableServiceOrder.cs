namespace Brarovo.CashServer.Services.Data.Orders
{
    /// <summary>
    /// Both members may be empty: the card number is a reference and the limit is nullable.
    /// </summary>
    public interface ITableServiceOrder : IBaseOrder
    {
        /// <summary>
        /// Номер карты клиента в ресторане.
        /// </summary>
        string ClientCardNumber { get; }

        /// <summary>
        /// Лимит суммы возможных оплат.
        /// </summary>
        decimal? ClientPaymentsLimit { get; }
    }
}
