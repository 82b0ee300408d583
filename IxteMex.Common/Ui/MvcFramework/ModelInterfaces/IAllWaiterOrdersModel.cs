using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Экземпляр создается при входе на вкладку "Столики" для указанного официанта
    /// на основе списка полученных блокировок. После выхода экземпляр 
    /// назначается в "null".
    /// В конструкторе и методе Dispose формируются/освобождаются блокировки на лету отображаемые
    /// открытые заказы, понижающие требования к локам TablesList.
    /// </summary>
    public interface IAllWaiterOrdersModel : IDisposable
    {
        /// <summary>
        /// The waiter whose tables and orders this instance holds locks for.
        /// </summary>
        IWaiterModel Waiter { get; }

        /// <summary>
        /// Toggles whether the tables view acts on deletion rather than opening orders.
        /// </summary>
        bool IsDeleteMode { get; set; }
    }
}
