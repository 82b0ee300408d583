/*
 * Routes cash-server requests to optional handlers that a plugin may register in fields of this
 * class. Each method first checks its handler, and if none is set it returns an empty Maybe, so
 * callers can tell "no handler" apart from a handler result, even a null one. When a handler
 * exists, internal objects are converted to API shapes (often through a new Projector), the
 * handler is invoked, and its result is converted back. Several handlers are wrapped in try/catch
 * and log failures with the plugin's name rather than propagating them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payment;
using Brarovo.CashServer.Services.Data.PaymentTypes;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.ExtensionsSupport;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.CrossPlatformUtils;
using Brarovo.Data;
using Brarovo.Data.QueryExecutors;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Utilities.Exceptions;
using IxteMex.Api.Common.Exceptions;
using IxteMex.Api.Common.V10Preview2.Requests;
using IxteMex.Api.Common.V10Preview2.Responses;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Extensions;
using IxteMex.Api.V8;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Load;
using IxteMex.Api.Data.Mail;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Persistence;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.View;
using IxteMex.Api.Data.View.NamedViewProperties;
using IxteMex.Api.Protocol;
using IxteMex.Api.UI;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Export;
using IxteMex.Api.Exceptions.Export;
using IAppliedDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem;

namespace IxteMex.Api.V10Preview2
{
#pragma warning disable 618
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		Maybe<Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult> IOperationServiceInternal.GetDeliveryOfferFromController(Brarovo.CashServer.Services.Data.Deliveries.DeliveryPoint deliveryPoint, Guid serviceId, Action<string> changeMessage)
		{
			if (getOfferCallback == null)
				return Maybe<Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult>.Empty;

			// The view manager lives only for the duration of the callback and is disposed even if
			// the callback throws, although the exception itself still propagates to the caller.
			using (var viewManager = new PluginViewManager(changeMessage, false))
				return Maybe<Brarovo.CashServer.Services.Data.Deliveries.DeliveryOfferChooserDialogResult>.Return(getOfferCallback((deliveryPoint.ConvertToApi(), serviceId, viewManager)).ConvertToCahServer());
		}


		Maybe<Brarovo.CashServer.Services.Data.ExternalCompanyInfo> IOperationServiceInternal.GetCompanyInfo(string name)
		{
			if (getCompanyInfoCallback == null)
				return Maybe<Brarovo.CashServer.Services.Data.ExternalCompanyInfo>.Empty;

			// A null company from the callback reaches Return as null rather than becoming Empty,
			// so a registered handler that found nothing is still reported as handled.
			var result = getCompanyInfoCallback(name)?.ConvertToCashServer();

			return Maybe<Brarovo.CashServer.Services.Data.ExternalCompanyInfo>.Return(result);
		}

		Maybe<CheckConditionResult> IOperationServiceInternal.ValidateDeliveryOrder(Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder deliveryOrder)
		{
			// An order that is already an IDeliveryOrderEntity is projected directly, and any
			// other order must be an IDeliveryOrderBuilder so ToBaseOrder can produce the entity.
			// No customer is supplied, and the projection is narrowed with `as`, so the handler
			// receives null if it isn't an API IDeliveryOrder.
			return deliveryOrderValidationHandler != null ? Maybe<CheckConditionResult>.Return(deliveryOrderValidationHandler(new Projector().CreateFrom(deliveryOrder is IDeliveryOrderEntity ? deliveryOrder as IDeliveryOrderEntity : ((IDeliveryOrderBuilder)deliveryOrder).ToBaseOrder(), default(Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>)) as IxteMex.Api.Data.Orders.IDeliveryOrder).ConvertFromApi()) : Maybe<CheckConditionResult>.Empty;
		}

		Maybe<IEnumerable<IReserveEntity>> IOperationServiceInternal.TryGetReserves(string externalId)
		{
			// The callback runs immediately, but the ExternalId filter is deferred until the
			// caller enumerates. No match gives Return of an empty sequence, not Empty.
			return getReservesCallback != null ? Maybe<IEnumerable<IReserveEntity>>.Return(getReservesCallback().Where(r => ((Brarovo.CashServer.Services.Data.IReserve)r).ExternalId == externalId)) : Maybe<IEnumerable<IReserveEntity>>.Empty;
		}

		Maybe<ProductSize> IOperationServiceInternal.TryGetProductSize(ProductScaleType scale)
		{
			if (getProductSizeHandler == null)
				return Maybe<ProductSize>.Empty;

			var size = getProductSizeHandler(scale);
			// Return(null) rather than Empty keeps "handler present but no size for this scale"
			// distinct from "no handler".
			return size != null ? Maybe<ProductSize>.Return(size.ConvertToInternalApi()) : Maybe<ProductSize>.Return(null);
		}

		Maybe<decimal> IOperationServiceInternal.GetCustomRounding(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, IOrderPrices prices, IOrderTaxes taxes, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, IReadOnlyCollection<IAppliedDiscountItem> extractedDiscountItems)
		{
			if (customRoundingHandler == null)
				return Maybe<decimal>.Empty;

			// Same entity-or-builder rule as delivery validation: a non-entity order must be an
			// IBaseOrderBuilder, or the cast throws.
			var orderEntity = order as IBaseOrderEntity ?? ((IBaseOrderBuilder)order).ToBaseOrder();
			var apiOrder = new Projector().CreateFrom(orderEntity, prices, taxes, appliedDiscountItems, extractedDiscountItems);
			try
			{
				// The handler's result is converted to Maybe<decimal> here. Any exception is
				// logged with the order number and id and turned into Empty, so the caller behaves
				// as if no custom rounding were registered.
				return (Maybe<decimal>)customRoundingHandler(apiOrder);
			}
			catch (Exception e)
			{
				Log.Warn(string.Format("Custom rounding handler provided by plugin “{0}” thrown an exception for order #{1} ({2}): {3}", plugin.Name, ((Brarovo.CashServer.Services.Data.Orders.IBaseOrder)orderEntity).Number, ((IWithId<Guid>)orderEntity).Id, e));
				return Maybe<decimal>.Empty;
			}
		}

		Maybe<XElement> IOperationServiceInternal.FormatDocumentHandler(Guid printingDeviceId, XElement documentMarkup)
		{
			if (beforeFormatDocumentHandler == null)
				return Maybe<XElement>.Empty;

			try
			{
				// The handler gets the device id together with the markup wrapped in a Document. A
				// null result or null Markup falls back to the original markup. The info line is
				// logged on every normal return, whether or not the markup actually changed.
				var controlResult = beforeFormatDocumentHandler((printingDeviceId, new IxteMex.Api.Data.Print.Document { Markup = documentMarkup }));
				Log.Info($"BeforeFormatDocumentHandler of the “{plugin.Name}” plugin modified the document for printing on device with id {printingDeviceId}");

				return Maybe<XElement>.Return(controlResult?.Markup ?? documentMarkup);
			}
			catch (Exception e)
			{
				// On failure the original markup is returned as a value, not Empty, so the caller
				// still sees that a handler was present.
				Log.Warn($"BeforeFormatDocumentHandler of the “{plugin.Name}” plugin has thrown an exception on device with id {printingDeviceId}", e);
				return Maybe<XElement>.Return(documentMarkup);
			}
		}

		Maybe<XElement> IOperationServiceInternal.AfterFormatDocumentHandler(Guid printingDeviceId, XElement documentMarkup)
		{
			if (afterFormatDocumentHandler == null)
				return Maybe<XElement>.Empty;

			try
			{
				// Mirrors the before-format path: null results fall back to the input markup, and
				// exceptions return the input markup unchanged.
				var controlResult = afterFormatDocumentHandler((printingDeviceId, new IxteMex.Api.Data.Print.Document { Markup = documentMarkup }));

				Log.Info($"AfterFormatDocumentHandler of the “{plugin.Name}” plugin modified the document for printing on device with id {printingDeviceId}");

				return Maybe<XElement>.Return(controlResult?.Markup ?? documentMarkup);
			}
			catch (Exception e)
			{
				Log.Warn($"AfterFormatDocumentHandler of the “{plugin.Name}” plugin has thrown an exception on device with id {printingDeviceId}", e);
				return Maybe<XElement>.Return(documentMarkup);
			}
		}

		Maybe<ICookingOrder> IOperationServiceInternal.GetCookingOrder(Guid orderId)
		{
			if (cookingOrderHandler == null)
				return Maybe<ICookingOrder>.Empty;

			// Single throws unless the kitchen service returns exactly one order for the id.
			var cookingOrder = OperationServiceProvider.KitchenService.GetOrders(new[] { orderId }).Single();

			// The same projector instance must create the order and its items, because
			// OrdersPrices, OrdersDiscounts and OrdersTaxes are looked up by the projected order
			// and are expected to hold entries for it.
			var projector = new Projector();
			var order = projector.CreateFrom(cookingOrder);
			// Items that share a mix group are grouped by that group's id; an item without a mix
			// group gets a key built from the item itself via MixGroupKey.Single. Each group
			// becomes a list of projected API items.
			var items = cookingOrder.ChildItems.GroupBy(item => item.BaseOrderItem.MixGroup != null ? (MixGroupKey)item.BaseOrderItem.MixGroup.Id : MixGroupKey.Single(item.BaseOrderItem)).Select(group => group.ToList())
				.Select(mixGroup => mixGroup.Select(orderItem => projector.CreateFrom(orderItem, order, projector.OrdersPrices[order], projector.OrdersDiscounts[order], projector.OrdersTaxes[order])).ToList());

			// Enumerable.ToList materialises the lazy groups before they are attached to the
			// order, and the handler's Maybe is cast back to the internal cooking order type.
			return cookingOrderHandler(order.WithItems(Enumerable.ToList(items)) as IxteMex.Api.Data.Orders.ICookingOrder).CastToInternal();
		}

		Maybe<CheckConditionResult> IOperationServiceInternal.ValidateProductPosition(IxteMex.Api.V8.Data.Orders.IProductPosition productPosition)
		{
			if (productPositionValidationHandler == null)
				return Maybe<CheckConditionResult>.Empty;

			// The API position is narrowed to ProductPositionImpl with `as`, so any other
			// implementation reaches the ProductPosition constructor as null.
			var internalProductPosition = new ProductPosition(productPosition as ProductPositionImpl);

			// Maps each cooking place type to its first local cash register; First throws if a
			// type has none.
			var cookingPlaceTypeToCashRegister = CashServerObjectsProvider.RestaurantConfigurator.GetCookingPlaceTypes(true).ToDictionary(x => x, x => x.GetLocalCashRegisters().First());

			foreach (RootOrderItem product in ((IEnumerable<IOrderItem>)Brarovo.CashServer.Services.Extensions.V8.ProductPositionExtensions.GetRootProducts(internalProductPosition)))
			{
				// Collects, as strings, the ids of cash registers where this root product has an
				// order entry. Persisting them before projection makes the entries part of the
				// position the handler validates.
				var productCashRegisters = product.GetCashRegistersWithOrderEntry(cookingPlaceTypeToCashRegister).Select(x => x.First.Id.ToString());
				internalProductPosition.PersistEntryForCashRegisters((IOrderItem)product, productCashRegisters.ToList());
			}

			var apiProductPosition = new Projector().CreateFrom(internalProductPosition);
			return productPositionValidationHandler(apiProductPosition as IProductPosition).ConvertFromApi();
		}
	}
#pragma warning restore 618
}
