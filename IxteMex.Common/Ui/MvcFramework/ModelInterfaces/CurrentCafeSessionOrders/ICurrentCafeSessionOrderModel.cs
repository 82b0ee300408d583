/*
 * Row model for one order in the current cafe session. It is an entity keyed by Guid and is
 * updated from an order entity. It exposes display strings such as type, status, section and open
 * time.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders
{
	public interface ICurrentCafeSessionOrderModel : IEntity, IWithId<Guid>
	{
		void Update(IBaseOrderEntity order);

		int Number { get; }
		string Type { get; }
		string Status { get; }
		OrderProductState ProductState { get; }
		string RestaurantSection { get; }
		string OpenTime { get; }
		string ProductListStringView { get; }
		Guid Id { get; }
		Guid SessionId { get; }
	}
}
