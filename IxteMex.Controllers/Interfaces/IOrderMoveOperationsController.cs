/*
 * Moves an order to another table or waiter, or changes its guest count, each call taking the
 * order and a locked-objects token.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Controllers.Interfaces
{
	public interface IOrderMoveOperationsController
	{
		void ChangeOrderTable(IOrderModel order, ILockedObjectsToken token);
		/// <summary>
		/// Unlike the other two, this takes a copyDiscounts flag and returns an IWaiterModel.
		/// </summary>
		IWaiterModel ChangeOrderWaiter(IOrderModel order, bool copyDiscounts, ILockedObjectsToken token);
		void ChangeOrderGuestCount(IOrderModel order, ILockedObjectsToken token);
	}
}
