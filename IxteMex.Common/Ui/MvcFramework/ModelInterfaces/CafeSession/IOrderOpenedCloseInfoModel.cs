/*
 * Close-list entry that pairs an opened order and its table name with the shared flags.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession
{
	public interface IOrderOpenedCloseInfoModel : IOrderBaseCloseInfoModel
	{
		IOpenedOrderInfoModel Order { get; }
		string TableName { get; }
	}
}
