/*
 * Represents a compound order item with both of its components as a single kitchen block row and
 * exposes the item's modifier schema name. Primary and optional secondary components go into an
 * observable collection that roots the tracker's amount path. When a component's amount changes,
 * Amount is recomputed through CompoundItem.GetAmount(). The animation flag is recomputed from
 * OrderItem.GetAnimationStartValue() when the cooking-started property on OrderItem changes.
 * StartTracking runs at the end of the constructor, once every field the tracker reads is set.
 */
using System.Collections.ObjectModel;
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
	internal sealed class KitchenBlockCompoundModel : KitchenBlockOrderItemModel, IKitchenBlockCompoundModel
	{
		#region Конструкторы

		internal KitchenBlockCompoundModel( IKitchenOrderItemCompoundModel compoundItem ) : base( compoundItem )
		{
			CompoundItem = compoundItem;
			components.Add( compoundItem.PrimaryComponent );
			// With no secondary component the collection has just one entry, and only that
			// component's amount changes trigger recomputation.
			if ( compoundItem.SecondaryComponent != null )
				components.Add( compoundItem.SecondaryComponent );

			ModifiersSchemaName = compoundItem.ModifierSchemaName;
			// Must run after CompoundItem and components are assigned, because the tracker reads
			// both.
			StartTracking( Tracker );
		}

		#endregion

		#region Поля

		private IKitchenOrderItemCompoundModel CompoundItem { get; }
		private readonly ObservableCollection< IKitchenOrderItemCompoundComponentModel > components =
			new ObservableCollection< IKitchenOrderItemCompoundComponentModel >();

		#endregion

		#region DependencyProperties

		/// <summary>
		/// Read-only registration: the public AmountProperty allows reading and binding, while only
		/// the tracker writes through this key.
		/// </summary>
		private static readonly DependencyPropertyKey AmountPropertyKey =
			DependencyPropertyHelper< KitchenBlockCompoundModel >.RegisterReadOnly( o => o.Amount );

		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CookingStartedByWaiterStartAnimationPropertyKey =
			DependencyPropertyHelper< KitchenBlockCompoundModel >.RegisterReadOnly(
				o => ( o.OrderItem as IKitchenOrderCookingItem ).CookingStartedByWaiterStartAnimation );

		public static readonly DependencyProperty CookingStartedByWaiterStartAnimationProperty =
			CookingStartedByWaiterStartAnimationPropertyKey.DependencyProperty;

		#endregion

		#region Tracker

		/// <summary>
		/// Amount follows CompoundItem.GetAmount() and is refreshed on any component AmountProperty
		/// change reached through components. The animation flag follows
		/// OrderItem.GetAnimationStartValue() and is refreshed on the cooking-started-by-waiter
		/// property of OrderItem.
		/// </summary>
		private static readonly DependenciesTracker< KitchenBlockCompoundModel > Tracker =
			new DependenciesTracker< KitchenBlockCompoundModel >().AddDependency( AmountPropertyKey,
				o => o.CompoundItem.GetAmount(),
				ObjectPath.Create< KitchenBlockCompoundModel >( m => m.components )
					.Combine( KitchenOrderItemCompoundComponentModel.AmountProperty ) ).AddDependency( CookingStartedByWaiterStartAnimationPropertyKey,
				o => o.OrderItem.GetAnimationStartValue(),
				ObjectPath.Create< KitchenBlockCompoundModel >( m => m.OrderItem )
					.Combine( KitchenOrderItemCompoundComponentModel.СookingWasStartedByWaiterProperty ) );

		#endregion
		
		#region Реализация ItemModel

		public string ModifiersSchemaName { get; }

		/// <summary>
		/// Returns the tracker-maintained cached amount.
		/// </summary>
		public override decimal Amount => (decimal)GetValue( AmountProperty );
		
		public override bool CookingStartedByWaiterStartAnimation => (bool)GetValue( CookingStartedByWaiterStartAnimationProperty );

		#endregion
	}
}
