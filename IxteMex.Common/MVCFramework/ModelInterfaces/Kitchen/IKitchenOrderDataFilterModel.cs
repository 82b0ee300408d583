/*
 * A checkable filter entry wrapping one kitchen order data filter and its name.
 */
using Brarovo.CashServer.Services.Data.Kitchen;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Kitchen
{
	public interface IKitchenOrderDataFilterModel
	{
		KitchenOrderDataFilter OrderData { get; set; }
		bool IsChecked { get; set; }
		string Name { get; set; }
	}
}
