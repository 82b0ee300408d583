/*
 * Turns cash-server entities and change events into the public API's data types for the
 * notification service, using Projector overloads picked by each argument's static type.
 * EntityProjections has one method per entity kind. Most of them project e.Entity with a new
 * Projector and pair it with the event type converted by ToApi into an API EntityChangedEventArgs.
 * A few return the bare projection or VoidValue.Default instead. The smaller nested classes keep
 * one Projector for repeated calls, match sections to a schema held in a field, and remember the
 * last ride seen for each delivery order so that later changes can be compared with it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Extensions;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	/// <summary>
	/// Internal implementation of public notification service
	/// </summary>
	internal sealed partial class NotificationService : MarshalByRefObject, INotificationService {
		/// <summary>
		/// The class has no fields, so each method's result depends only on its argument. A fresh
		/// Projector is created per call, so no projection state carries over from one event to the
		/// next.
		/// </summary>
		[Serializable]
		private sealed class EntityProjections {
			/// <summary>
			/// Only the entity is projected, so the event type in e is dropped and the caller gets
			/// the settings themselves rather than a change record.
			/// </summary>
			internal IFrontDeliverySettings ProjectFrontDeliverySettings(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IFrontDeliverySettings> e) {
				return new Projector().CreateFrom(e.Entity);
			}
			/// <summary>
			/// Most methods below follow this shape: project e.Entity, then convert e.EventType
			/// with ToApi so the API event reports the same kind of change as the server event.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IRole> ProjectRoleChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRole> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Security.IRole>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.ITable> ProjectTableChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.ITable> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.ITable>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminal> ProjectTerminalChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.ITerminal> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminal>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType> ProjectOrderTypeChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IOrderType> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup> ProjectProductGroupChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IProductGroup> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory> ProjectProductCategoryChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IProductCategory> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory> ProjectProductItemCategoryChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IProductItemCategory> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale> ProjectProductScaleChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IProductScale> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit> ProjectMeasuringUnitChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IMeasuringUnit> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize> ProjectProductSizeChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IProductSize> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag> ProjectProductTagChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IProductTag> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup> ProjectProductTagGroupChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IProductTagGroup> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// The server's IModifierSchema maps to the API's ICompoundItemTemplate, so the API
			/// type name does not match the source type name here.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate> ProjectCompoundItemTemplateChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IModifierSchema> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType> ProjectRemovalTypeChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRemovalType> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder> ProjectDeliveryOrderChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity> e) {
				// This Projector overload also takes a customer. Passing
				// default(Maybe<ICustomerEntity>) projects the delivery order without any customer
				// data.
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder>(new Projector().CreateFrom(e.Entity, default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)), e.EventType.ToApi());
			}
			/// <summary>
			/// IClientPriceCategory on the server side becomes IPriceCategory in the API.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory> ProjectPriceCategoryChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IClientPriceCategory> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// The parameter is typed as IBaseDiscountType, so one method covers every discount
			/// type that the event can carry.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType> ProjectDiscountTypeChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IBaseDiscountType> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard> ProjectDiscountCardChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IDiscountCard> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder> ProjectPreliminaryOrderChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// A stocks container is projected into an API stocks list. The event type is carried
			/// over unchanged.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList> ProjectProductStocksChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause> ProjectDeliveryCancelCauseChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IDeliveryCancelCause> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve> ProjectReserveChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IReserveEntity> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// IRegion and ICity here resolve to the API types from the namespaces imported above,
			/// not to the server types of the same names.
			/// </summary>
			internal EntityChangedEventArgs<IRegion> ProjectRegionChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRegion> e) {
				return new EntityChangedEventArgs<IRegion>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<ICity> ProjectCityChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.ICity> e) {
				return new EntityChangedEventArgs<ICity>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// Select is lazy, so no street is projected until the result is enumerated, and each
			/// new enumeration projects the entities again. An empty list yields an empty sequence.
			/// </summary>
			internal IEnumerable<IStreet> ProjectStreets(IReadOnlyList<Brarovo.CashServer.Services.Data.IStreetEntity> entities) {
				var projector = new Projector();
				// The lambda captures this one projector, so all elements share it instead of
				// creating one per street.
				return entities.Select(e => projector.CreateFrom(e));
			}
			/// <summary>
			/// Works like ProjectStreets: projection runs on enumeration and reuses a single
			/// Projector across all customers.
			/// </summary>
			internal IEnumerable<IClient> ProjectClients(IReadOnlyList<Brarovo.CashServer.Services.Data.ICustomerEntity> entities) {
				var projector = new Projector();
				return entities.Select(e => projector.CreateFrom(e));
			}
			/// <summary>
			/// The Projector overload for IMarketingSource is chosen at compile time from the type
			/// of e.Entity.
			/// </summary>
			internal EntityChangedEventArgs<IMarketingSource> ProjectMarketingSourceChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IMarketingSource> e) {
				return new EntityChangedEventArgs<IMarketingSource>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// Payment types come from the Payments namespace of the API alias, which is written
			/// out in full here.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType> ProjectPaymentTypeChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IPaymentType> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType> ProjectDonationTypeChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IDonationType> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IDonationType>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// Tax categories follow the same projection and event-type conversion as the other
			/// entity changes.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory> ProjectTaxCategoryChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.ITaxCategory> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// Cafe sessions map to the API Device namespace rather than Organization.
			/// </summary>
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession> ProjectCafeSessionChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.ICafeSession> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			internal EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam> ProjectWaiterTeamChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IWaiterTeam> e) {
				return new EntityChangedEventArgs<IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam>(new Projector().CreateFrom(e.Entity), e.EventType.ToApi());
			}
			/// <summary>
			/// The dictionary argument is never read. The result is always VoidValue.Default, so no
			/// stop-list content is passed on from this method.
			/// </summary>
			internal VoidValue IgnoreStopListChange(IReadOnlyDictionary<Brarovo.CashServer.Services.Data.FrontBalancesKey, Brarovo.CashServer.Services.Data.StopListItem> a) {
				return VoidValue.Default;
			}
			/// <summary>
			/// Takes the settings entity directly rather than event args, so there is no event type
			/// to convert.
			/// </summary>
			internal IDeliverySettings ProjectDeliverySettings(Brarovo.CashServer.Services.Data.IDeliverySettings e) {
				return new Projector().CreateFrom(e);
			}
			/// <summary>
			/// Also receives a plain entity. The projected settings are returned without any change
			/// information.
			/// </summary>
			internal IAutoAdditionSettings ProjectAutoAdditionSettings(Brarovo.CashServer.Services.Data.IAutoAdditionSettings e) {
				return new Projector().CreateFrom(e);
			}
			/// <summary>
			/// Like IgnoreStopListChange, this discards its argument and returns VoidValue.Default
			/// for every quick-labels event.
			/// </summary>
			internal VoidValue IgnoreQuickLabelsChange(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IQuickLabels> a) {
				return VoidValue.Default;
			}
			/// <summary>
			/// Only the group entity is projected. The event type is discarded, so the caller
			/// cannot tell an added group from a changed one through this result.
			/// </summary>
			internal ITerminalsGroup ProjectTerminalsGroup(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IGroup> e) {
				return new Projector().CreateFrom(e.Entity);
			}
			/// <summary>
			/// Returns the projected restaurant alone. e.EventType is not used.
			/// </summary>
			internal IRestaurant ProjectRestaurant(Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IFrontCorporatedProperties> e) {
				return new Projector().CreateFrom(e.Entity);
			}
		}

		private sealed partial class UserProjection {
			/// <summary>
			/// One Projector is created per UserProjection instance and reused by every CreateUser
			/// call on that instance.
			/// </summary>
			private readonly Projector projector = new Projector();
			public UserProjection() {
			}
			internal IUser CreateUser(Brarovo.CashServer.Services.Data.IUser user) {
				return projector.CreateFrom(user);
			}
		}

		private sealed partial class SectionSchemaFilter {
			/// <summary>
			/// Has to be assigned before BelongsToSchema is called, because the comparison reads
			/// schema.Entity. It is a plain internal field, so it can be replaced between calls to
			/// filter by a different schema.
			/// </summary>
			internal Brarovo.CashServer.Services.EntityChangedEventArgs<Brarovo.CashServer.Services.Data.IRestaurantSectionSchema> schema;
			public SectionSchemaFilter() {
			}
			internal bool BelongsToSchema(Brarovo.CashServer.Services.Data.IRestaurantSection section) {
				// Both sides are interface-typed, so == compares references. A section matches
				// only when it holds the very same schema object as the event, not an equal copy.
				return section.SectionSchema == schema.Entity;
			}
		}

		private sealed class DeliveryRideTracker {
			/// <summary>
			/// Keyed by delivery order id. It holds the last non-null ride stored by
			/// UpdateRideMapping for that order.
			/// </summary>
			private readonly System.Collections.Generic.Dictionary<Guid, Brarovo.CashServer.Services.Data.Ride> deliveryOrderIdToRideMapping = new System.Collections.Generic.Dictionary<Guid, Brarovo.CashServer.Services.Data.Ride>();
			public DeliveryRideTracker() {
			}
			/// <summary>
			/// Builds (order id, current ride, ride recorded for this id, local revision) without
			/// changing the dictionary. It must run before UpdateRideMapping for the same change,
			/// otherwise the recorded ride would already equal the current one.
			/// </summary>
			internal (Guid, Brarovo.CashServer.Services.Data.Ride, Brarovo.CashServer.Services.Data.Ride, int) GetRideInfo(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrder) {
				return (deliveryOrder.Id, deliveryOrder.Delivery.CurrentRide, deliveryOrderIdToRideMapping.GetOrDefault(deliveryOrder.Id), deliveryOrder.LocalRevision);
			}
			/// <summary>
			/// Only Item1 and Item2 are used; the recorded ride and the revision in the tuple are
			/// ignored here.
			/// </summary>
			internal void UpdateRideMapping((Guid, Brarovo.CashServer.Services.Data.Ride, Brarovo.CashServer.Services.Data.Ride, int) x) {
				// Storing a non-null ride replaces any earlier one for that order. For example, if
				// order A had ride R1 and now has R2, the entry becomes R2.
				if (x.Item2 != null) {
					deliveryOrderIdToRideMapping[x.Item1] = x.Item2;
				} else {
					// A null current ride removes the entry instead of storing null, so the map
					// never holds null values. Removing an id that is not present does nothing.
					// Afterwards GetRideInfo reports whatever GetOrDefault returns for a missing
					// key.
					deliveryOrderIdToRideMapping.Remove(x.Item1);
				}
			}
		}

		private sealed partial class StreetProjection {
			/// <summary>
			/// Reused for every street this instance creates, as in UserProjection.
			/// </summary>
			private readonly Projector projector = new Projector();
			public StreetProjection() {
			}
			/// <summary>
			/// Projects one street at a time, unlike ProjectStreets, which wraps a whole list
			/// lazily.
			/// </summary>
			internal IStreet CreateStreet(Brarovo.CashServer.Services.Data.IStreetEntity e) {
				return projector.CreateFrom(e);
			}
		}

		private sealed partial class ClientProjection {
			/// <summary>
			/// Shared by all CreateClient calls on this instance.
			/// </summary>
			private readonly Projector projector = new Projector();
			public ClientProjection() {
			}
			/// <summary>
			/// The single-customer counterpart of ProjectClients. It uses the same Projector
			/// overload for ICustomerEntity.
			/// </summary>
			internal IClient CreateClient(Brarovo.CashServer.Services.Data.ICustomerEntity e) {
				return projector.CreateFrom(e);
			}
		}
	}
}
