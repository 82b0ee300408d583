/*
 * Describes a delivery order as a base order and entity that exposes its delivery and its order
 * type, each XML element bound to a resolver type. The entity form adds locking and creates its
 * own builder.
 */
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.YandexDelivery;
using Brarovo.Data.Attributes;
using Brarovo.Data.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Deliveries
{
	public interface IDeliveryOrder : IBaseOrder, IEntity
	{
		[XmlElement(ResolverType = typeof(DeliveryResolver))]
		IDelivery Delivery { get; }

		[XmlElement(ResolverType = typeof(ServiceTypeResolver))]
		IOrderType OrderType { get; }
	}

	public interface IDeliveryOrderEntity : IBaseOrderEntity, IDeliveryOrder, ILockable
	{
		IDeliveryOrderBuilder CreateBuilder();
	}
}
