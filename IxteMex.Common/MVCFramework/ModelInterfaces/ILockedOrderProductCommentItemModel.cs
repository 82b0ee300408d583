/*
 * Non-saleable locked-order item that adds only a Deleted flag to the name.
 */
using Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface ILockedOrderProductCommentItemModel : ILockedOrderItemModel
	{
		bool Deleted { get; }
	}
}
