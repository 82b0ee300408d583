/*
 * Shows an independent modifier as a block row with an amount fixed at construction and a
 * waiter-start animation flag that is always false.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
	internal sealed class KitchenBlockIndependentModifierModel : KitchenBlockOrderItemModel, IKitchenBlockIndependentModifierModel
	{
		#region Конструкторы

		internal KitchenBlockIndependentModifierModel( IKitchenOrderItemModifierModel orderItem ) : base( orderItem )
		{
			// A snapshot: this row keeps this value even if the modifier's amount changes later.
			Amount = orderItem.Amount;
			CookingStartedByWaiterStartAnimation = false;
		}

		#endregion

		#region IKitchenBlockOrderItemModel impl

		public override decimal Amount { get; }
		
		public override bool CookingStartedByWaiterStartAnimation { get; }

		#endregion
	}
}
