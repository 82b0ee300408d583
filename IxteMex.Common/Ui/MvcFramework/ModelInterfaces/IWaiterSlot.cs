/*
 * Defines one waiter slot: its position, its waiter, a settable order and whether it is carrying
 * over.
 */
using System;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
	public interface IWaiterSlot : IDisposable
	{
		int Position { get; }
		
		IOpenedOrderInfoModel Order { get; set; }

		IWaiterModel Waiter { get; }

		bool IsCarryingOver { get;  }
	}
}
