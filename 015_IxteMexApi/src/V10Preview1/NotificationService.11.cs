using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;

namespace IxteMex.Api.V10Preview1 {
	/// <summary>
	/// Internal implementation of public notification service
	/// </summary>
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
		/// <summary>
		/// Serializable so an instance can be copied by value across the remoting boundary that the
		/// enclosing MarshalByRefObject service sits on. Each method builds a new Projector and
		/// keeps no state between calls.
		/// </summary>
		[Serializable]
		private sealed class EntityProjections {
			/// <summary>
			/// Returns only the projected settings. The event type (added, changed or removed) is
			/// dropped, so callers cannot tell a removal from an update.
			/// </summary>
			internal IFrontDeliverySettings ProjectFrontDeliverySettings(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IFrontDeliverySettings> e) {
				return new Projector().CreateFrom(e.Entity);
			}
			/// <summary>
			/// Pattern used by the change projections below: the entity is converted by a new
			/// Projector, and the internal event type is mapped with ToApi, keeping the same kind
			/// of change.
			/// </summary>
			internal EntityChangedEventArgs<IxteMex.Api.Data.Security.IRole> ProjectRoleChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IRole> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Security.IRole>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Organization.Sections.ITable> ProjectTableChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.ITable> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Organization.Sections.ITable>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Organization.ITerminal> ProjectTerminalChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.ITerminal> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Organization.ITerminal>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Organization.IOrderType> ProjectOrderTypeChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IOrderType> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Organization.IOrderType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductGroup> ProjectProductGroupChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IProductGroup> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductCategory> ProjectProductCategoryChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IProductCategory> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductItemCategory> ProjectProductItemCategoryChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IProductItemCategory> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductItemCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductScale> ProjectProductScaleChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IProductScale> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IMeasuringUnit> ProjectMeasuringUnitChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IMeasuringUnit> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IMeasuringUnit>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductSize> ProjectProductSizeChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IProductSize> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTag> ProjectProductTagChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IProductTag> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTag>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTagGroup> ProjectProductTagGroupChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IProductTagGroup> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.IProductTagGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// The internal modifier schema is published to plugins as a compound item template, so
			/// the two names refer to the same entity.
			/// </summary>
			internal EntityChangedEventArgs<IxteMex.Api.Data.Assortment.ICompoundItemTemplate> ProjectCompoundItemTemplateChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IModifierSchema> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Assortment.ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Orders.IRemovalType> ProjectRemovalTypeChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IRemovalType> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Orders.IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDeliveryOrder> ProjectDeliveryOrderChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.Deliveries.IDeliveryOrderEntity> e) {
				// The delivery order is projected with an empty customer (the default Maybe), so
				// the customer is not resolved or attached at this point.
				return new EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity, default(Maybe<CashServer.Services.Data.ICustomerEntity>)), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Orders.IPriceCategory> ProjectPriceCategoryChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IClientPriceCategory> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Orders.IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDiscountType> ProjectDiscountTypeChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IBaseDiscountType> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDiscountCard> ProjectDiscountCardChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IDiscountCard> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Orders.IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder> ProjectPreliminaryOrderChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.ProductStocks.IProductStocksList> ProjectProductStocksChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.ProductStocks.IProductStocksContainer> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.ProductStocks.IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Brd.IDeliveryCancelCause> ProjectDeliveryCancelCauseChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IDeliveryCancelCause> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Brd.IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Brd.IReserve> ProjectReserveChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IReserveEntity> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Brd.IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IRegion> ProjectRegionChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IRegion> e) {
				return new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<ICity> ProjectCityChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.ICity> e) {
				return new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// Select is lazy, so streets are projected each time the result is enumerated, against
			/// the list's contents at that moment. One Projector is shared by all items. An empty
			/// list yields an empty sequence.
			/// </summary>
			internal IEnumerable<IStreet> ProjectStreets(IReadOnlyList<CashServer.Services.Data.IStreetEntity> entities) {
				var projector = new Projector();
				return entities.Select(e => projector.CreateFrom(e));
			}
			/// <summary>
			/// Lazy like ProjectStreets: clients are projected on every enumeration, using one
			/// shared Projector.
			/// </summary>
			internal IEnumerable<IClient> ProjectClients(IReadOnlyList<CashServer.Services.Data.ICustomerEntity> entities) {
				var projector = new Projector();
				return entities.Select(e => projector.CreateFrom(e));
			}
			internal EntityChangedEventArgs<IMarketingSource> ProjectMarketingSourceChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IMarketingSource> e) {
				return new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Payments.IPaymentType> ProjectPaymentTypeChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IPaymentType> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Payments.IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Payments.IDonationType> ProjectDonationTypeChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IDonationType> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Payments.IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Taxes.ITaxCategory> ProjectTaxCategoryChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.ITaxCategory> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Taxes.ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Device.ICafeSession> ProjectCafeSessionChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.ICafeSession> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Device.ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMex.Api.Data.Device.IWaiterTeam> ProjectWaiterTeamChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IWaiterTeam> e) {
				return new EntityChangedEventArgs<IxteMex.Api.Data.Device.IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// The stop-list payload is discarded on purpose. Only the fact that a change happened
			/// is passed on, as VoidValue.Default, and the changed items never reach plugins
			/// through this call.
			/// </summary>
			internal VoidValue IgnoreStopListChange(IReadOnlyDictionary<CashServer.Services.Data.FrontBalancesKey, CashServer.Services.Data.StopListItem> a) {
				return VoidValue.Default;
			}
			/// <summary>
			/// This takes the settings object directly, not a change event, so there is no event
			/// type to carry over.
			/// </summary>
			internal IDeliverySettings ProjectDeliverySettings(CashServer.Services.Data.IDeliverySettings e) {
				return new Projector().CreateFrom(e);
			}
			internal IAutoAdditionSettings ProjectAutoAdditionSettings(CashServer.Services.Data.IAutoAdditionSettings e) {
				return new Projector().CreateFrom(e);
			}
			/// <summary>
			/// Same as the stop-list case: quick-label changes are reduced to a bare signal with no
			/// data.
			/// </summary>
			internal VoidValue IgnoreQuickLabelsChange(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IQuickLabels> a) {
				return VoidValue.Default;
			}
			/// <summary>
			/// As with the delivery settings, only the entity is projected and the event type is
			/// lost.
			/// </summary>
			internal ITerminalsGroup ProjectTerminalsGroup(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IGroup> e) {
				return new Projector().CreateFrom(e.Entity);
			}
			/// <summary>
			/// Only the entity is projected; the event type is not passed on.
			/// </summary>
			internal IRestaurant ProjectRestaurant(CashServer.Services.EntityChangedEventArgs<CashServer.Services.Data.IFrontCorporatedProperties> e) {
				return new Projector().CreateFrom(e.Entity);
			}
		}

		private sealed partial class UserProjection {
			public UserProjection() {
			}
			/// <summary>
			/// Uses the projector held by this instance rather than a new one per call.
			/// </summary>
			internal IUser CreateUser(CashServer.Services.Data.IUser user) {
				return projector.CreateFrom(user);
			}
		}

		private sealed partial class SectionSchemaFilter {
			public SectionSchemaFilter() {
			}
			internal bool BelongsToSchema(CashServer.Services.Data.IRestaurantSection section) {
				// A section belongs to the schema only when its SectionSchema equals the tracked
				// schema entity, so sections with a different or missing schema are filtered out.
				return section.SectionSchema == schema.Entity;
			}
		}

		/// <summary>
		/// Remembers, per delivery order id, the ride the order was last seen on. Change events
		/// carry only the order's present state, so this map is the only record of where the order
		/// was before.
		/// </summary>
		private sealed class DeliveryRideTracker {
			public DeliveryRideTracker() {
			}
			/// <summary>
			/// Returns the order id, the ride the order is on now, the ride it was last recorded on
			/// (default when it is not tracked yet) and the order's local revision. Read this
			/// before UpdateRideMapping runs for the same order: afterwards the third item would
			/// show the new ride instead of the previous one, and a move from one ride to another
			/// could no longer be detected.
			/// </summary>
			internal (Guid, CashServer.Services.Data.Ride, CashServer.Services.Data.Ride, int) GetRideInfo(CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrder) {
				return (deliveryOrder.Id, deliveryOrder.Delivery.CurrentRide, deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id), deliveryOrder.LocalRevision);
			}
			/// <summary>
			/// Takes the tuple built by GetRideInfo and records the current ride (Item2) as the
			/// order's ride. Item3 and Item4 are not used here; they serve whoever compares the old
			/// and new ride.
			/// </summary>
			internal void UpdateRideMapping((Guid, CashServer.Services.Data.Ride, CashServer.Services.Data.Ride, int) x) {
				// A null current ride means the order has left every ride. Its entry is then
				// removed rather than kept with a null value, so later lookups for it fall back to
				// the default again.
				if (x.Item2 != null) {
					deliveryOrderIdToRideMapping[x.Item1] = x.Item2;
				} else {
					deliveryOrderIdToRideMapping.Remove(x.Item1);
				}
			}
		}

		private sealed partial class StreetProjection {
			public StreetProjection() {
			}
			/// <summary>
			/// Uses the projector held by this instance, one call per street.
			/// </summary>
			internal IStreet CreateStreet(CashServer.Services.Data.IStreetEntity e) {
				return projector.CreateFrom(e);
			}
		}

		private sealed partial class ClientProjection {
			public ClientProjection() {
			}
			/// <summary>
			/// Uses the projector held by this instance, one call per client.
			/// </summary>
			internal IClient CreateClient(CashServer.Services.Data.ICustomerEntity e) {
				return projector.CreateFrom(e);
			}
		}
	}
}
