/*
 * Shows a whole compound order item (a primary component plus an optional secondary one) as one
 * block row, with its modifier schema name. The constructor gathers the components into an
 * observable collection and then starts the static tracker. The tracker recomputes Amount from the
 * compound item whenever a component's amount changes along the path rooted at that collection. It
 * recomputes the waiter-start animation flag from OrderItem, watching the cooking-started property
 * on OrderItem itself. Both values are read-only dependency properties that only the tracker sets.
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
	internal sealed class KitchenBlockCompoundCopyModel : KitchenBlockOrderItemModel, IKitchenBlockCompoundCopyModel
	{
		#region Конструкторы

		internal KitchenBlockCompoundCopyModel( IKitchenOrderItemCompoundModel compoundItem ) : base( compoundItem )
		{
			CompoundItem = compoundItem;
			// The primary component is always added and the secondary one only when present, so
			// the collection holds one or two entries.
			components.Add( compoundItem.PrimaryComponent );
			if ( compoundItem.SecondaryComponent != null )
				components.Add( compoundItem.SecondaryComponent );

			// The schema name is copied once here and is not tracked afterwards.
			ModifiersSchemaName = compoundItem.ModifierSchemaName;
			// Tracking starts after CompoundItem and components are filled, since the tracker's
			// getter and path read both.
			StartTracking( Tracker );
		}

		#endregion

		#region Поля

		private IKitchenOrderItemCompoundModel CompoundItem { get; }
		/// <summary>
		/// This collection is the root of the amount path in Tracker, combined with each
		/// component's AmountProperty.
		/// </summary>
		private readonly ObservableCollection< IKitchenOrderItemCompoundComponentModel > components =
			new ObservableCollection< IKitchenOrderItemCompoundComponentModel >();

		#endregion

		#region DependencyProperties

		private static readonly DependencyPropertyKey AmountPropertyKey =
			DependencyPropertyHelper< KitchenBlockCompoundCopyModel >.RegisterReadOnly( o => o.Amount );

		/// <summary>
		/// Кол-во
		/// </summary>
		public static readonly DependencyProperty AmountProperty = AmountPropertyKey.DependencyProperty;

		private static readonly DependencyPropertyKey CookingStartedByWaiterStartAnimationPropertyKey =
			DependencyPropertyHelper< KitchenBlockCompoundCopyModel >.RegisterReadOnly(
				o => ( o.OrderItem as IKitchenOrderCookingItem ).CookingStartedByWaiterStartAnimation );

		public static readonly DependencyProperty CookingStartedByWaiterStartAnimationProperty =
			CookingStartedByWaiterStartAnimationPropertyKey.DependencyProperty;

		#endregion

		#region Tracker

		/// <summary>
		/// The Amount value is the compound item's own GetAmount() result, not a sum computed here;
		/// component amount changes only trigger the recomputation. The animation path starts at
		/// OrderItem and uses the cooking-started property declared on the component model type.
		/// </summary>
		private static readonly DependenciesTracker< KitchenBlockCompoundCopyModel > Tracker =
			new DependenciesTracker< KitchenBlockCompoundCopyModel >().AddDependency( AmountPropertyKey,
				o => o.CompoundItem.GetAmount(),
				ObjectPath.Create< KitchenBlockCompoundCopyModel >( m => m.components )
					.Combine( KitchenOrderItemCompoundComponentModel.AmountProperty ) ).AddDependency( CookingStartedByWaiterStartAnimationPropertyKey,
				o => o.OrderItem.GetAnimationStartValue(),
				ObjectPath.Create< KitchenBlockCompoundCopyModel >( m => m.OrderItem )
					.Combine( KitchenOrderItemCompoundComponentModel.СookingWasStartedByWaiterProperty ) );

		#endregion
		
		#region Реализация ItemModel

		public string ModifiersSchemaName { get; }

		/// <summary>
		/// Кол-во
		/// </summary>
		public override decimal Amount => (decimal)GetValue( AmountProperty );

		public override bool CookingStartedByWaiterStartAnimation => (bool)GetValue( CookingStartedByWaiterStartAnimationProperty );

		#endregion
	}
}
