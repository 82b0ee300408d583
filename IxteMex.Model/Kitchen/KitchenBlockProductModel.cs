/*
 * Shows an ordinary order item as a kitchen block row with a live amount and waiter-start
 * animation flag. The constructor accepts any IKitchenOrderItemModel, while the tracker's paths
 * use the amount and cooking-started properties declared on KitchenOrderItemProductModel. On a
 * change to either property, the tracker recomputes Amount through OrderItem.GetAmount() or the
 * flag through OrderItem.GetAnimationStartValue(). Both results are stored in read-only dependency
 * properties, which the getters below return.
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
	internal sealed class KitchenBlockProductModel : KitchenBlockOrderItemModel, IKitchenBlockProductModel
	{
		#region Конструкторы

		internal KitchenBlockProductModel( IKitchenOrderItemModel orderItem ) : base( orderItem )
		{
			// Tracking starts as soon as the base constructor has stored OrderItem, because that
			// is the root of every tracker path.
			StartTracking( Tracker );
		}

		#endregion

		#region DependencyProperties

		private static readonly DependencyPropertyKey AmountPropertyKey =
			DependencyPropertyHelper< KitchenBlockProductModel >.RegisterReadOnly( o => o.Amount );

		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CookingStartedByWaiterStartAnimationPropertyKey =
			DependencyPropertyHelper< KitchenBlockProductModel >.RegisterReadOnly(
				o => ( o.OrderItem as IKitchenOrderCookingItem ).CookingStartedByWaiterStartAnimation );

		public static readonly DependencyProperty CookingStartedByWaiterStartAnimationProperty =
			CookingStartedByWaiterStartAnimationPropertyKey.DependencyProperty;

		#endregion

		#region Tracker

		/// <summary>
		/// Amount is refreshed on the item's AmountProperty. The animation flag is refreshed on its
		/// cooking-started-by-waiter property. Each value is computed by an extension on OrderItem,
		/// not read from the changed property.
		/// </summary>
		private static readonly DependenciesTracker< KitchenBlockProductModel > Tracker =
			new DependenciesTracker< KitchenBlockProductModel >().AddDependency( AmountPropertyKey,
				o => o.OrderItem.GetAmount(),
				ObjectPath.Create< KitchenBlockProductModel >( m => m.OrderItem )
					.Combine( KitchenOrderItemProductModel.AmountProperty ) ).AddDependency( CookingStartedByWaiterStartAnimationPropertyKey,
				o => o.OrderItem.GetAnimationStartValue(),
				ObjectPath.Create< KitchenBlockProductModel >( m => m.OrderItem )
					.Combine( KitchenOrderItemProductModel.СookingWasStartedByWaiterProperty ) );

		#endregion

		#region ItemModel impl

		public override decimal Amount => (decimal)GetValue( AmountProperty );

		/// <summary>
		/// Returns the tracker-maintained cached flag.
		/// </summary>
		public override bool CookingStartedByWaiterStartAnimation => (bool)GetValue( CookingStartedByWaiterStartAnimationProperty );

		#endregion
	}
}
