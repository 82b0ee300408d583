/*
 * Shows one component of a compound kitchen order item as its own block row, with the component's
 * product, its side (left or not) and whether it is the only component. Amount and the
 * waiter-start animation flag are read-only dependency properties that only the static tracker
 * writes. The tracker watches the wrapped component: a change in its amount or cooking-started
 * flag makes the tracker recompute the matching value. The constructor must set the component
 * field before calling StartTracking, because the tracker's paths and getters read that field.
 */
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using IxteMex.Common;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Kitchen;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model.Kitchen
{
	internal sealed class KitchenBlockCompoundComponentModel : KitchenBlockOrderItemModel, IKitchenBlockCompoundComponentModel
	{
		#region Конструкторы

		internal KitchenBlockCompoundComponentModel( IKitchenOrderItemCompoundComponentModel compoundComponent,
			IKitchenOrderItemCompoundModel orderItem, bool isLeft )
			: base( orderItem )
		{
			this.compoundComponent = compoundComponent;
			Product = compoundComponent.Product;
			// IsSingle becomes true only when the compound item has no secondary component;
			// otherwise it keeps its default of false.
			if ( orderItem.SecondaryComponent == null )
				IsSingle = true;
			IsLeft = isLeft;
			// This call comes last because the tracker paths start at compoundComponent, which
			// must already be assigned.
			StartTracking( Tracker );
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Блюдо (для сложных блюд)
		/// </summary>
		public IProductModel Product { get; }

		/// <summary>
		/// Является ли блюдо единственным в составном блюде
		/// </summary>
		public bool IsSingle { get; }

		/// <summary>
		/// Является ли это блюдо левой частью
		/// </summary>
		public bool IsLeft { get; }

		#endregion

		#region Поля

		private readonly IKitchenOrderItemCompoundComponentModel compoundComponent;

		#endregion

		#region DependencyProperties

		/// <summary>
		/// Registered read-only, so only code holding this key, in practice the tracker, can change
		/// Amount.
		/// </summary>
		private static readonly DependencyPropertyKey AmountPropertyKey =
			DependencyPropertyHelper< KitchenBlockCompoundComponentModel >.RegisterReadOnly( o => o.Amount );

		/// <summary>
		/// Кол-во
		/// </summary>
		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CookingStartedByWaiterStartAnimationPropertyKey =
			DependencyPropertyHelper< KitchenBlockCompoundComponentModel >.RegisterReadOnly(
				o => ( o.OrderItem as IKitchenOrderCookingItem ).CookingStartedByWaiterStartAnimation );

		public static readonly DependencyProperty CookingStartedByWaiterStartAnimationProperty =
			CookingStartedByWaiterStartAnimationPropertyKey.DependencyProperty;

		#endregion

		#region Tracker

		/// <summary>
		/// Amount is copied from the component's own Amount whenever that component's
		/// AmountProperty changes. The animation flag is taken from
		/// OrderItem.GetAnimationStartValue(), which belongs to the whole compound item, but it is
		/// recomputed when the component's cooking-started-by-waiter property changes.
		/// </summary>
		private static readonly DependenciesTracker< KitchenBlockCompoundComponentModel > Tracker =
			new DependenciesTracker< KitchenBlockCompoundComponentModel >().AddDependency( AmountPropertyKey,
				o => o.compoundComponent.Amount,
				ObjectPath.Create< KitchenBlockCompoundComponentModel >( m => m.compoundComponent )
					.Combine( KitchenOrderItemCompoundComponentModel.AmountProperty ) ).AddDependency( CookingStartedByWaiterStartAnimationPropertyKey,
				o => o.OrderItem.GetAnimationStartValue(),
				ObjectPath.Create< KitchenBlockCompoundComponentModel >( m => m.compoundComponent )
					.Combine( KitchenOrderItemCompoundComponentModel.СookingWasStartedByWaiterProperty ) );

		#endregion
		
		#region Реализация ItemModel

		/// <summary>
		/// Кол-во
		/// </summary>
		public override decimal Amount => (decimal)GetValue( AmountProperty );

		/// <summary>
		/// Returns the value the tracker last stored, not a fresh read from the order item.
		/// </summary>
		public override bool CookingStartedByWaiterStartAnimation => (bool)GetValue( CookingStartedByWaiterStartAnimationProperty );

		#endregion
	}
}
