/*
 * Builds the data served by the operation service for change tracking, order external data,
 * donation types, assortment filtering and the top-level menu, all as static helpers over the
 * shared `Services` entry point. The three change-set builders query front entities changed after
 * a caller-supplied revision, merge in deletions recorded since then, and project each live entity
 * into its API type with a fresh `Data.Projector`. The returned revision lets a caller pass it
 * back as the next `revisionFrom` to receive only later changes. The assortment helpers filter
 * products and modifier bindings by department visibility and by `Services.Products.IsValid`, and
 * the menu builder applies the same product filter to root-level items.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using AdvancedRpcLib.DuplexHybrid;
using AdvancedRpcLib.DuplexHybrid.Framework;
using AdvancedRpcLib.Extra;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Cluster;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Menu;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Printing;
using Brarovo.CashServer.Services.Data.Suppliers;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Operations;
using Brarovo.CashServer.Services.Queries;
using Brarovo.Data;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Delivery;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Menu;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IDeliveryOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IReserve = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IProductGroup = Brarovo.CashServer.Services.Data.IProductGroup;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

		#region Deliveries

		/// <summary>
		/// Collects delivery orders whose LocalRevision exceeds revisionFrom and whose status
		/// passes `IsOrderStatusValid(true)`, plus deletions recorded after revisionFrom. For
		/// example, with revisionFrom 10, live orders at revisions 12 and 15 and a deletion at 14,
		/// the result holds three entries and revision 15.
		/// </summary>
		private static ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders( int revisionFrom ) {
			var orders = Services.FrontEntities.GetAll( ( IDeliveryOrderEntity order ) => order.LocalRevision > revisionFrom
				&& order.IsOrderStatusValid( true ) );
			var deletedOrders = Services.FrontEntities.GetDeletedFrontEntities<IDeliveryOrderEntity>( revisionFrom );
			var projector = new Data.Projector();
			// Live orders whose Id is also in the deleted dictionary are dropped, so each deleted
			// Id appears once, as an entry with a null payload and the deletion's revision taken
			// from the dictionary value.
			var changedOrders = orders.Where( o => !deletedOrders.ContainsKey( o.Id ) )
				.Select( o => new ChangedEntity<IDeliveryOrder>( o.Id, projector.CreateFrom( o ), o.LocalRevision ) )
				.Concat( from d in deletedOrders select new ChangedEntity<IDeliveryOrder>( d.Key, null, d.Value ) )
				.ToList();
			// `Max` throws on an empty sequence, so when nothing changed the result carries
			// revisionFrom unchanged and the caller's cursor stays where it was.
			return changedOrders.Count > 0
				? new ChangedEntities<IDeliveryOrder>( changedOrders, changedOrders.Max( e => e.Revision ) )
				: new ChangedEntities<IDeliveryOrder>( new ChangedEntity<IDeliveryOrder>[ 0 ], revisionFrom );
		}

		#endregion

		#region Kitchen Orders

		/// <summary>
		/// Follows the same live-plus-deleted merge as the delivery version, but every kitchen
		/// order above revisionFrom is taken, with no status filter.
		/// </summary>
		private static ChangedEntities<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder> GetChangedKitchenOrders( int revisionFrom ) {
			var orders = Services.FrontEntities.GetAll( ( IKitchenOrder order ) => order.LocalRevision > revisionFrom );
			var deletedOrders = Services.FrontEntities.GetDeletedFrontEntities<IKitchenOrder>( revisionFrom );
			var projector = new Data.Projector();
			var changedOrders = orders.Where( o => !deletedOrders.ContainsKey( o.Id ) )
				.Select( o => new ChangedEntity<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder>( o.Id, projector.CreateFrom( o ), o.LocalRevision ) )
				.Concat( from d in deletedOrders select new ChangedEntity<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder>( d.Key, null, d.Value ) )
				.ToList();
			return changedOrders.Count > 0
				? new ChangedEntities<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder>( changedOrders, changedOrders.Max( e => e.Revision ) )
				: new ChangedEntities<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder>( new ChangedEntity<IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder>[ 0 ], revisionFrom );
		}

		#endregion

		#region Reserves

		/// <summary>
		/// Applies the same merge to reserves: live reserves above revisionFrom, minus Ids deleted
		/// since then, plus one null-payload entry per deletion.
		/// </summary>
		private static ChangedEntities<IReserve> GetChangedReserves( int revisionFrom ) {
			var reserves = Services.FrontEntities.GetAll<IReserveEntity>( ( IReserveEntity reserve ) => reserve.LocalRevision > revisionFrom );
			var deletedReserves = Services.FrontEntities.GetDeletedFrontEntities<IReserveEntity>( revisionFrom );
			var projector = new Data.Projector();
			var changedReserves = reserves.Where( o => !deletedReserves.ContainsKey( o.Id ) )
				.Select( o => new ChangedEntity<IReserve>( o.Id, projector.CreateFrom( o ), o.LocalRevision ) )
				.Concat( from d in deletedReserves select new ChangedEntity<IReserve>( d.Key, null, d.Value ) )
				.ToList();
			return changedReserves.Count > 0
				? new ChangedEntities<IReserve>( changedReserves, changedReserves.Max( e => e.Revision ) )
				: new ChangedEntities<IReserve>( new ChangedEntity<IReserve>[ 0 ], revisionFrom );
		}

		#endregion

		#region External data

		/// <summary>
		/// Rejects a null, empty or whitespace key with ArgumentException before the lookup, and
		/// returns null when the lookup yields no entry for the key.
		/// </summary>
		private static string TryGetOrderExternalDataByKey( IBaseOrder order, string key ) {
			if( string.IsNullOrWhiteSpace( key ) ) {
				throw new ArgumentException( "key must be non-empty string." );
			}
			return order.ExternalData.GetOrDefault( key )?.Data;
		}

		/// <summary>
		/// Builds a new dictionary from key to the entry's Data; with isPublicOnly true, only
		/// entries flagged IsPublic are copied.
		/// </summary>
		private static IReadOnlyDictionary<string, string> GetOrderAllExternalData( IBaseOrder order, bool isPublicOnly ) {
			return isPublicOnly
				? ( from i in order.ExternalData where i.Value.IsPublic select i )
				.ToDictionary( k => k.Key, v => v.Value.Data )
				: order.ExternalData.ToDictionary( k => k.Key, v => v.Value.Data );
		}

		#endregion

		#region Donations

		/// <summary>
		/// Throws ArgumentNullException for a null order, otherwise returns what the order's
		/// `GetAvailableDonationTypes(true)` yields.
		/// </summary>
		private static IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith( IBaseOrderEntity order ) {
			if( order == null ) {
				throw new ArgumentNullException( "order" );
			}
			return order.GetAvailableDonationTypes( true );
		}

		#endregion

		#region Assortment

		/// <summary>
		/// Excludes deleted products and the two predefined rounding products, then keeps those
		/// visible in the current department. The sequence is lazy, so both filters run each time
		/// it is enumerated.
		/// </summary>
		private static IEnumerable<IProduct> GetActiveProducts() {
			return Services.ServerEntities.GetAllNotDeleted( ( IProduct product ) => product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id
				&& product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id )
				.Where( product => Services.Products.IsVisibleInCurrentDepartment( product ) );
		}

		/// <summary>
		/// Unlike GetActiveProducts, this keeps deleted and rounding products and filters only by
		/// department visibility.
		/// </summary>
		private static IEnumerable<IProduct> GetAllProducts() {
			return Services.ServerEntities.GetAll<IProduct>().Where( product => Services.Products.IsVisibleInCurrentDepartment( product ) );
		}

		/// <summary>
		/// The null check runs at the call because this is not an iterator method, while the
		/// IsValid filter is deferred until enumeration; IsValid receives the price category with
		/// the other arguments fixed at null and false.
		/// </summary>
		private static IEnumerable<ISimpleChoiceBinding> GetSimpleModifiers( IProduct product, IClientPriceCategory priceCategory ) {
			if( product == null ) {
				throw new ArgumentNullException( "product" );
			}
			return product.SimpleModifiers.Where( m => Services.Products.IsValid( m, null, priceCategory, null, false ) );
		}

		/// <summary>
		/// Applies the same eager null check and deferred IsValid filter as the simple-modifier
		/// version, over the product's group modifier bindings.
		/// </summary>
		private static IEnumerable<IGroupChoiceBinding> GetGroupModifiers( IProduct product, IClientPriceCategory priceCategory ) {
			if( product == null ) {
				throw new ArgumentNullException( "product" );
			}
			return product.GroupModifiers.Where( m => Services.Products.IsValid( m, null, priceCategory, null, false ) );
		}

		/// <summary>
		/// Common modifiers are the schema's non-splittable ones; together with
		/// GetSplittableSimpleModifiers this splits the valid simple modifiers into two disjoint
		/// sets by IsSplittable.
		/// </summary>
		private static IEnumerable<ISimpleChoiceBinding> GetCommonSimpleModifiers( IModifierSchema modifierSchema, IClientPriceCategory priceCategory ) {
			if( modifierSchema == null ) {
				throw new ArgumentNullException( "modifierSchema" );
			}
			return modifierSchema.SimpleModifiers
				.Where( m => !m.IsSplittable && Services.Products.IsValid( m, null, priceCategory, null, false ) );
		}

		/// <summary>
		/// Returns the non-splittable group modifiers that pass IsValid, the counterpart of
		/// GetSplittableGroupModifiers.
		/// </summary>
		private static IEnumerable<IGroupChoiceBinding> GetCommonGroupModifiers( IModifierSchema modifierSchema, IClientPriceCategory priceCategory ) {
			if( modifierSchema == null ) {
				throw new ArgumentNullException( "modifierSchema" );
			}
			return modifierSchema.GroupModifiers
				.Where( m => !m.IsSplittable && Services.Products.IsValid( m, null, priceCategory, null, false ) );
		}

		/// <summary>
		/// Returns the splittable simple modifiers that pass IsValid; a modifier that fails IsValid
		/// appears in neither this nor the common set.
		/// </summary>
		private static IEnumerable<ISimpleChoiceBinding> GetSplittableSimpleModifiers( IModifierSchema modifierSchema, IClientPriceCategory priceCategory ) {
			if( modifierSchema == null ) {
				throw new ArgumentNullException( "modifierSchema" );
			}
			return modifierSchema.SimpleModifiers
				.Where( m => m.IsSplittable && Services.Products.IsValid( m, null, priceCategory, null, false ) );
		}

		/// <summary>
		/// Returns the splittable group modifiers that pass IsValid, the complement of
		/// GetCommonGroupModifiers within the valid set.
		/// </summary>
		private static IEnumerable<IGroupChoiceBinding> GetSplittableGroupModifiers( IModifierSchema modifierSchema, IClientPriceCategory priceCategory ) {
			if( modifierSchema == null ) {
				throw new ArgumentNullException( "modifierSchema" );
			}
			return modifierSchema.GroupModifiers
				.Where( m => m.IsSplittable && Services.Products.IsValid( m, null, priceCategory, null, false ) );
		}

		/// <summary>
		/// Only root items (Parent null) are placed at the top level: non-deleted visible groups
		/// and active products, each ordered by Position and then by Name so ties in Position get a
		/// stable alphabetical order. `ToList` materializes both lists before the menu is returned.
		/// </summary>
		private static HierarchicalMenu GetHierarchicalMenu() {
			var projector = new Data.Projector();
			var result = new HierarchicalMenu {
				ProductGroups = Services.ServerEntities.GetAllNotDeleted<IProductGroup>()
					.Where( productGroup => productGroup.Parent == null )
					.Where( productGroup => Services.Products.IsVisibleInCurrentDepartment( productGroup ) )
					.OrderBy( productGroup => productGroup.Position )
					.ThenBy( productGroup => productGroup.Name )
					.Select( projector.CreateFrom )
					.ToList(),
				Products = GetActiveProducts().Where( product => product.Parent == null )
					.OrderBy( product => product.Position )
					.ThenBy( product => product.Name )
					.Select( projector.CreateFrom )
					.ToList()
			};

			return result;
		}
		#endregion
	}

}
