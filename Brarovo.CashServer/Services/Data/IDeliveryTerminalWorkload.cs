using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Данные о доставках в терминале в кассе.
    /// </summary>
    public interface IDeliveryTerminalWorkload : IRestaurantWorkload, Brarovo.CashServer.Data.IRmsCompatible<Brarovo.Data.DeliveryTerminalWorkload>
    {
        /// <summary>
        /// Данные по количеству доставок по курьерам.
        /// </summary>
        IReadOnlyCollection<ICourierWorkload> CourierWorkload { get; }
    }
}
