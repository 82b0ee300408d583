/*
 * Shows a product order item as a block row whose amount and waiter-start animation flag are kept
 * current. Both values are read-only dependency properties that the static tracker writes. The
 * tracker recomputes Amount through OrderItem.GetAmount() when the product item's AmountProperty
 * changes. It recomputes the animation flag through OrderItem.GetAnimationStartValue() when the
 * product's cooking-started-by-waiter property changes. The constructor only starts tracking,
 * since the base class has already stored the order item.
 */
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Kitchen
{
	internal sealed class KitchenBlockProductCopyModel : KitchenBlockOrderItemModel, IKitchenBlockProductCopyModel
	{
		#region Конструкторы

		internal KitchenBlockProductCopyModel( IKitchenOrderItemProductModel orderItem ) : base( orderItem )
		{
			// The base constructor has already set OrderItem, which every tracker path starts
			// from, so tracking can begin at once.
			StartTracking( Tracker );
		}

		#endregion

		#region DependencyProperties

		private static readonly DependencyPropertyKey AmountPropertyKey =
			DependencyPropertyHelper< KitchenBlockProductCopyModel >.RegisterReadOnly( o => o.Amount );

		/// <summary>
		/// Кол-во
		/// </summary>
		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CookingStartedByWaiterStartAnimationPropertyKey =
			DependencyPropertyHelper< KitchenBlockProductCopyModel >.RegisterReadOnly(
				o => ( o.OrderItem as IKitchenOrderCookingItem ).CookingStartedByWaiterStartAnimation );

		public static readonly DependencyProperty CookingStartedByWaiterStartAnimationProperty =
			CookingStartedByWaiterStartAnimationPropertyKey.DependencyProperty;

		#endregion

		#region Tracker

		/// <summary>
		/// Both dependencies are rooted at OrderItem and use the properties declared on
		/// KitchenOrderItemProductModel. Each change recomputes the value through an extension on
		/// the order item, not by copying the changed property.
		/// </summary>
		private static readonly DependenciesTracker< KitchenBlockProductCopyModel > Tracker =
			new DependenciesTracker< KitchenBlockProductCopyModel >().AddDependency( AmountPropertyKey,
				o => o.OrderItem.GetAmount(),
				ObjectPath.Create< KitchenBlockProductCopyModel >( m => m.OrderItem )
					.Combine( KitchenOrderItemProductModel.AmountProperty ) ).AddDependency( CookingStartedByWaiterStartAnimationPropertyKey,
				o => o.OrderItem.GetAnimationStartValue(),
				ObjectPath.Create< KitchenBlockProductCopyModel >( m => m.OrderItem )
					.Combine( KitchenOrderItemProductModel.СookingWasStartedByWaiterProperty ) );

		#endregion

		#region IKitchenBlockProductModel impl

		public override decimal Amount => (decimal)GetValue( AmountProperty );

		/// <summary>
		/// Returns the cached flag that the tracker last stored.
		/// </summary>
		public override bool CookingStartedByWaiterStartAnimation => (bool)GetValue( CookingStartedByWaiterStartAnimationProperty );

		#endregion
	}
}
