extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.Reservations;
using Brarovo.CashServer.Services.Data.Restaurant;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Data.Organization;
using Brarovo.Data.Organization.Base;
using Brarovo.Data.Organization.Sections;
using Brarovo.Data.Taxation;
using IxteMexApiV9::IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Common;
using IxteMex.Common.MvcFramework;
using IxteMex.Common.MvcFramework.ModelInterfaces;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Security.Identity.Principal;

using IOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IRemovalType = IxteMexApiV9::IxteMex.Api.Data.Orders.IRemovalType;
using IAllergenGroup = IxteMexApiV9::IxteMex.Api.Data.Orders.IAllergenGroup;
using IRestaurantSection = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITable = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable;
using IPointOfSale = IxteMexApiV9::IxteMex.Api.Data.Organization.IPointOfSale;
using ITerminal = IxteMexApiV9::IxteMex.Api.Data.Organization.ITerminal;
using IProduct = IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct;
using IProductSize = IxteMexApiV9::IxteMex.Api.Data.Assortment.IProductSize;
using ISimpleModifier = IxteMexApiV9::IxteMex.Api.Data.Assortment.ISimpleModifier;
using IGroupModifier = IxteMexApiV9::IxteMex.Api.Data.Assortment.IGroupModifier;
using IQuickMenuPage = IxteMexApiV9::IxteMex.Api.Data.Assortment.IQuickMenuPage;
using IClient = IxteMexApiV9::IxteMex.Api.Data.Brd.IClient;
using IStreet = IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet;
using IReserve = IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve;
using IDonationType = IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType;
using IPaymentType = IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType;
using IKitchenOrder = IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IRole = IxteMexApiV9::IxteMex.Api.Data.Security.IRole;
using IPreliminaryOrder = IxteMexApiV9::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	#region Methods for converting CashServer entity into Api entity
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		private IOrder ConvertOrder(IBaseOrderEntity e) {
			return this.projector.CreateFrom(e);
		}

		private IDeliveryOrder FromDeliveryOrderEntity(IDeliveryOrderEntity e) {
			// No customer is supplied, so the projected delivery order is built without a
			// separately passed customer entity.
			return this.projector.CreateFrom(e, default(Maybe<ICustomerEntity>));
		}

		private IRestaurantSection FromRestaurantSectionEntity(Brarovo.CashServer.Services.Data.IRestaurantSection e) {
			return this.projector.CreateFrom(e);
		}

		private IQuickMenuPage CreateQuickMenuPage(string pageName, int index) {
			// index selects an entry from dayLabels and must lie within that array's range.
			return CreateQuickMenuPage(pageName, dayLabels[index], this.projector);
		}

		private
		IPointOfSale
		FromPointOfSale(Brarovo.CashServer.Services.Data.IPointOfSale e) {
			return this.projector.CreateFrom(e);
		}

		private ITerminal FromTerminal(Brarovo.CashServer.Services.Data.ITerminal e) {
			return this.projector.CreateFrom(e);
		}

		private
		IProduct
		FromProduct(Brarovo.CashServer.Services.Data.IProduct e) {
			return this.projector.CreateFrom(e);
		}

		private ISimpleModifier ConvertSimpleModifier(ISimpleChoiceBinding e) {
			return this.projector.CreateFrom(e);
		}

		private IGroupModifier ConvertGroupModifier(IGroupChoiceBinding e) {
			// Group modifiers are projected with the current priceCategoryFront, so their prices
			// follow that category.
			return this.projector.CreateFrom(e, this.priceCategoryFront);
		}

		private
		IProductSize
		FromProductSize(Brarovo.CashServer.Services.Data.IProductSize e) {
			return this.projector.CreateFrom(e);
		}

		private
		IClient
		FromClient(Brarovo.CashServer.Services.Data.ICustomerEntity e) {
			return this.projector.CreateFrom(e);
		}

		private
		IStreet
		FromStreet(Brarovo.CashServer.Services.Data.IStreetEntity e) {
			return this.projector.CreateFrom(e);
		}

		private ITable FromTable(Brarovo.CashServer.Services.Data.ITable e) {
			return this.projector.CreateFrom(e);
		}

		private IReserve FromReserve(Brarovo.CashServer.Services.Data.IReserveEntity o) {
			return this.projector.CreateFrom(o);
		}

		private IEnumerable<ChangedEntity<IReserve>> EnumerateReserves(int revisionFrom) {
			// Changed reserves are those with LocalRevision strictly greater than revisionFrom, so
			// passing the last seen revision returns only newer changes; deletions come from
			// deletedReserves.
			return this.Enumerate(this.ctx.Reserves.Where(reserve => reserve.LocalRevision > revisionFrom), this.deletedReserves, o => new ChangedEntity<IReserve>(o.Id, this.FromReserve(o), o.LocalRevision));
		}

		private
		IRemovalType
		RemovalTypeInfo(Brarovo.CashServer.Services.Data.IRemovalType e) {
			return this.projector.CreateFrom(e);
		}

		private IDonationType DonationTypeInfo(Brarovo.CashServer.Services.Data.IDonationType e) {
			return this.projector.CreateFrom(e);
		}

		private IPaymentType PaymentTypeInfo(Brarovo.CashServer.Services.Data.IPaymentType e) {
			return this.projector.CreateFrom(e);
		}

		private IAllergenGroup AllergenGroup(Brarovo.CashServer.Services.Data.IAllergenGroup e) {
			return this.projector.CreateFrom(e);
		}

		private IRole FromRole(Brarovo.CashServer.Services.Data.IRole e) {
			return this.projector.CreateFrom(e);
		}

		private IPreliminaryOrder FromPreliminaryOrder(Brarovo.CashServer.Services.Data.PreliminaryOrders.IPreliminaryOrder e) {
			return this.projector.CreateFrom(e);
		}

		private IKitchenOrder ConvertKitchenOrder(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder e) {
			return this.projector.CreateFrom(e);
		}

		private IEnumerable<ChangedEntity<IKitchenOrder>> EnumerateKitchenOrders(int revisionFrom) {
			// Kitchen orders share deletedOrders with table and delivery orders, so deleted-order
			// tracking is not separated by order kind.
			return Enumerate(
				ctx.KitchenOrders.Where(order => order.LocalRevision > revisionFrom),
				deletedOrders,
				o => new ChangedEntity<IKitchenOrder>(o.Id, ConvertKitchenOrder(o), o.LocalRevision));
		}

		private IEnumerable<ChangedEntity<IOrder>> EnumerateTableOrders(int revisionFrom) {
			// Only orders whose status passes IsOrderStatusValid(true) are reported as changed, so
			// an order with an invalid status is left out even when its revision is newer.
			return this.Enumerate(this.ctx.Orders.Where(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true)), this.deletedOrders, o => new ChangedEntity<IOrder>(o.Id, this.ConvertOrder(o), o.LocalRevision));
		}

		private IEnumerable<ChangedEntity<IDeliveryOrder>> EnumerateDeliveryOrders(int revisionFrom) {
			// Delivery orders use the same revision and status filter as table orders and the same
			// deletedOrders source.
			return this.Enumerate(this.ctx.DeliveryOrders.Where(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true)), this.deletedOrders, o => new ChangedEntity<IDeliveryOrder>(o.Id, this.FromDeliveryOrderEntity(o), o.LocalRevision));
		}

		private static bool IsSessionOfCashRegister(Brarovo.CashServer.Services.Data.ICafeSession session, Brarovo.CashServer.Services.Data.ICashRegister cashRegister) {
			// Compares by Id rather than by reference, so different instances of the same cash
			// register still match; session.CashRegister must not be null.
			return session.CashRegister.Id == cashRegister.Id;
		}

		private static bool HasDetailedVatInvoiceInfo(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
			// A missing DetailedVatInvoiceInfo dictionary counts as "no info" instead of throwing.
			return order.DetailedVatInvoiceInfo?.ContainsKey(guest.Id) ?? false;
		}

		private static bool HasDetailedVatInvoiceParameters(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, Brarovo.CashServer.Services.Data.IBaseOrderGuest guest) {
			// A null DetailedVatInvoiceParameters dictionary yields false, the same as a guest
			// absent from it.
			return order.DetailedVatInvoiceParameters?.ContainsKey(guest.Id) ?? false;
		}

#if REPEAT_OF_OperationServiceInternal_ConvertPastOrderItems // another version that nothing calls: the past order's items are converted by ConvertPastOrderItems (TaxationSystem) in OperationServiceInternal.StornoPastOrderItemsAndKitchenStatus.cs
		/// <summary>Конвертирует прошлый заказ в возвратный продукт заказа.</summary>
		/// <exception cref="ConstraintViolationException"></exception>
		private IEnumerable<ReturnProductData> ConvertReturnProductData(IEnumerable<Brarovo.Data.PastOrderItem> items, Brarovo.Data.PastOrder pastOrder, Brarovo.CashServer.Services.Data.IRestaurantSection section, Brarovo.CashServer.Services.Data.ICashRegister cashRegister, Brarovo.CashServer.Services.Data.IPaymentType paymentType, bool withWriteoff, Brarovo.CashServer.Services.Data.IOrderType orderType, ITaxationSystem taxationSystem) {
			// Iterator method: nothing here, including the empty and main-dish checks, runs until
			// the caller starts enumerating the result, so the exceptions surface on the first
			// MoveNext, not at the call.
			var mainDish = items.FirstOrDefault();
			if (mainDish == null) {
				throw new ArgumentOutOfRangeException(nameof(items), "Collection of past order items cannot be empty.");
			}
			// The sequence must open with a main dish because every later non-main item is
			// attached to the most recent main dish; without one there is no parent for the
			// leading modifiers.
			if (!mainDish.IsMainDish) {
				throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
			}

			// A main dish has no parent, so null is passed; only non-main items receive the
			// current main line as their parent.
			var mainRpd = this.ConvertPastOrderItem(mainDish, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
			// The main line is yielded before its children are added, so a consumer that reads
			// Children right after receiving a line, before asking for the next one, sees an
			// incomplete list.
			yield return mainRpd;

			// Example: items [A(main), m1, m2, B(main), m3] yield A and B; m1 and m2 go into
			// A.Children and m3 into B.Children. Only main dishes are yielded at the top level.
			foreach (var item in items.Skip(1)) {
				var crpd = this.ConvertPastOrderItem(item, pastOrder, item.IsMainDish ? null : mainRpd, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
				if (item.IsMainDish) {
					// A later main dish becomes the new parent, so the following non-main items
					// attach to it instead of the first main dish.
					yield return (mainRpd = crpd);
				} else {
					// Non-main items are never yielded on their own; they exist only in the
					// Children of the preceding main line.
					mainRpd.Children.Add(crpd);
				}
			}
		}
#endif
	}
	#endregion
}
