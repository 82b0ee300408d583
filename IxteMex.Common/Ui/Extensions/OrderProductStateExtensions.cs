/*
 * Maps an order product state to its display string from a localization resource class. A state
 * with no case here, including an undefined numeric value, throws rather than falling back to a
 * default text.
 */
using System.ComponentModel;
using Brarovo.CashServer.Services.Data;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.Extensions
{
	/// <summary>
	/// Расширения класса состояния продукта в заказе <see cref="OrderProductState"/>.
	/// </summary>
	public static class OrderProductStateExtensions
	{
		/// <summary>
		/// Преобразование состояния в строку.
		/// </summary>
		/// <param name="ops">Статус продукта</param>
		public static string ConvertToString(this OrderProductState ops)
		{
			switch (ops)
			{
				case OrderProductState.Added:
					return CurrentCafeSessionOrdersLocalResources.OrderProductStateAdded;
				case OrderProductState.PrintedNotCooking:
					return CurrentCafeSessionOrdersLocalResources.OrderProductStatePrintedNotCooking;
				case OrderProductState.CookingStarted:
					return CurrentCafeSessionOrdersLocalResources.OrderProductStateCookingStarted;
				case OrderProductState.CookingCompleted:
					return CurrentCafeSessionOrdersLocalResources.OrderProductStateCookingCompleted;
				case OrderProductState.Packed:
					return CurrentCafeSessionOrdersLocalResources.OrderProductStatePacked;
				case OrderProductState.Served:
					return CurrentCafeSessionOrdersLocalResources.OrderProductStateServed;
				case OrderProductState.InBill:
					return CurrentCafeSessionOrdersLocalResources.OrderProductStateInBill;
				default:
					// A state with no case above, such as a new enum member, makes this throw
					// InvalidEnumArgumentException. The message names the enum and the value, and
					// an undefined value prints as its number, for example OrderProductState.42.
					throw new InvalidEnumArgumentException(
						$"{nameof(OrderProductState)}.{ops} has no converter option.");
			}
		}
	}
}
