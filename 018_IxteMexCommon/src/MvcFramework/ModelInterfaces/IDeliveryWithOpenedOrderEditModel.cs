/*
 * Groups a delivery model, a menu model and a product search model behind one disposable contract,
 * each exposed as a get-only property.
 */
using System;
using IxteMex.Common.MVCFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.MVCFramework.ModelInterfaces.Products.Menus;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IDeliveryWithOpenedOrderEditModel : IDisposable
	{
		IDeliveryModel Delivery { get; }
		IMenuModel Menu { get; }
		IProductSearchModel ProductSearch { get; }
	}
}
