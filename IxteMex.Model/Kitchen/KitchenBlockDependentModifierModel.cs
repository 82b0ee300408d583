/*
 * Shows a dependent modifier as a block row whose amount is copied once at construction and whose
 * waiter-start animation flag is always false.
 */
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;

namespace IxteMex.Model.Kitchen
{
	internal sealed class KitchenBlockDependentModifierModel : KitchenBlockOrderItemModel, IKitchenBlockDependentModifierModel
	{
		#region Конструкторы

		internal KitchenBlockDependentModifierModel( IKitchenOrderItemModifierModel orderItem ) : base( orderItem )
		{
			// Copied once and never tracked, so later changes to the modifier's amount do not
			// reach this row.
			Amount = orderItem.Amount;
			CookingStartedByWaiterStartAnimation = false;
		}

		#endregion

		#region Реализация интерфейса ItemModel

		/// <summary>
		/// Кол-во
		/// </summary>
		public override decimal Amount { get; }

		public override bool CookingStartedByWaiterStartAnimation { get; }

		#endregion
	}
}
