/*
 * Contract for one waiter's orders view: the waiter it shows and a settable delete mode.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface IAllWaiterOrdersModel
    {
        IWaiterModel Waiter { get; }
        bool IsDeleteMode { get; set; }
    }
}
