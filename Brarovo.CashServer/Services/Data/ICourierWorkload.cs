namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Данные о доставках курьера.
    /// </summary>
    public interface ICourierWorkload
    {
        /// <summary>
        /// Курьер.
        /// </summary>
        IUser Courier { get; }

        /// <summary>
        /// Количество доставок.
        /// </summary>
        int DeliveriesCount { get; }
    }
}
