/*
 * Turns calls on an internal API interface into cash-server operations. It sends delivery SMS
 * messages, exposes server settings, records a delivery terminal id, projects the session's last
 * user, and creates or deletes kitchen orders. Kitchen operations run only on the main cash.
 * Kitchen order creation looks up every referenced entity by id through ServerEntities.TryGet, and
 * any id that is not found raises EntityNotFoundException. GetKitchenOrderItems first resolves all
 * ids of all items into dictionaries. It then keeps only items that Kitchen.IsKitchenOrderEntry
 * accepts and rebuilds them as cash-server DTOs.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.V7.Extensions;
using IxteMex.Model;
using IOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder;
using SmsSendingResultDto = IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;
using IProductSize = Brarovo.CashServer.Services.Data.IProductSize;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using ICookingPlaceType = Brarovo.CashServer.Services.Data.ICookingPlaceType;
using IOrderType = Brarovo.CashServer.Services.Data.IOrderType;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using ITable = Brarovo.CashServer.Services.Data.ITable;

namespace IxteMex.Api.V7
{
    /// <summary>
    /// Derives from MarshalByRefObject so callers in another application domain get a proxy, and
    /// every call runs on the server side. Compiler warning 618 (use of obsolete members) is
    /// suppressed for the whole class body.
    /// </summary>
    internal sealed class InternalOperationService : MarshalByRefObject, IInternalOperationService
    {
#pragma warning disable 618
        // for remoting
        public override object InitializeLifetimeService()
        {
            // A null lease means remoting does not expire this object after an idle timeout, so
            // the proxy stays usable for as long as the hosting domain lives.
            return null;
        }

        /// <summary>
        /// Sends one SMS tied to a delivery order and reports the outcome as a DTO. A lost
        /// connection becomes an exception, while an error raised inside the SMS service becomes an
        /// error result.
        /// </summary>
        public SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            // Only phone and message are checked here. The delivery order is dereferenced below
            // when the request is built.
            Verifier.Argument(phone).NotNull();
            Verifier.Argument(message).NotNull();

            // Formatting with the invariant culture keeps the text independent of the server's
            // regional settings. The same string is sent as both the order number and the external
            // number.
            var orderNumberStr = orderNumber.ToString(CultureInfo.InvariantCulture);

            try
            {
                // The request is filled from the delivery order's id, sum, comment, order type
                // name and origin name. The delivery status goes through two extension
                // conversions, first to the cash-server status and then to the server status form.
                // CallSync waits for the service reply before continuing.
                var result = ServiceClientFactory.SmsSendingService.SendSms(new SmsSendingRequest(
                    text: message, phone: phone, orderNumber: orderNumberStr, externalNumber: orderNumberStr,
                    deliveryId: deliveryOrder.DeliveryId,
                    deliveryStatus: deliveryOrder.DeliveryStatus.ToCashServerDeliveryStatus().ToServerStatus(),
                    orderSum: deliveryOrder.FullSum, deliveryComment: deliveryOrder.Comment,
                    orderType: deliveryOrder.OrderType.Name, restaurantName: deliveryOrder.OriginName)).CallSync();


                // Only the error flag and error text of the service result reach the caller.
                return new SmsSendingResultDto()
                {
                    IsError = result.IsError,
                    ErrorText = result.ErrorText
                };
            }
            catch (BrarovoServiceConnectionException e)
            {
                // Connection failures are rethrown as ServerConnectionException carrying just the
                // original message, so the caller sees an exception rather than a result.
                throw new ServerConnectionException(e.Message);
            }
            catch (BrarovoServiceInternalException e)
            {
                // Internal service failures are not thrown: they come back as an error result
                // whose text is the exception message.
                return new SmsSendingResultDto()
                {
                    IsError = true,
                    ErrorText = e.Message
                };
            }
        }

        /// <summary>
        /// Returns the server URL from the cash-server configuration, converted to its string form.
        /// </summary>
        public string GetServerUrl()
        {
            // Reads the configuration through the ServiceFactory singleton on each call, so
            // nothing is cached here.
            return ServiceFactory.Instance.Config.CashServerConfig.ServerUrl.ToString();
        }

        /// <summary>
        /// Passes the terminal id straight to the delivery terminals service; no check is made here
        /// that the id exists.
        /// </summary>
        public void RegisterDeliveryTerminal(Guid deliveryTerminalId)
        {
            ServiceFactory.Instance.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
        }

        /// <summary>
        /// Returns the last user of the active session, mapped into the API user type.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Security.IUser GetLastUser()
        {
            var serverUser = ModelFactoryBase.Instance.ActiveSession.LastUser;
            // The Projector converts the server-side user object into the API security user the
            // interface returns.
            return new Data.Projector().CreateFrom(serverUser);
        }

        /// <summary>
        /// Deletes the kitchen order items that belong to the given base order.
        /// </summary>
        public void DeleteKitchenOrderItems(Guid baseOrderId)
        {
            // The main-cash check runs first, so on any other cash the call throws
            // ConstraintViolationException and nothing is deleted.
            if (!ServiceFactory.Instance.MainCash.IsMainCash)
                throw new ConstraintViolationException(
                    "KKitchen order items deleting is supported for main cash only."
                );

            ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemsFromApi(baseOrderId);
        }

        /// <summary>
        /// Builds a cash-server kitchen order from the API DTO and returns the id that the kitchen
        /// service assigns. All lookups, including those for items, finish before the kitchen
        /// service is called, so an unknown id stops the call with nothing created.
        /// </summary>
        public Guid CreateKitchenOrder([NotNull] IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderDto apiKitchenOrder)
        {
            // Same main-cash guard as for deletion: other cashes get ConstraintViolationException
            // before any lookup is made.
            if (!ServiceFactory.Instance.MainCash.IsMainCash)
                throw new ConstraintViolationException(
                    "Kitchen order creating is supported for main cash only."
                );

            // Order type is optional. With no id the result is null, but an id that is present and
            // unknown throws EntityNotFoundException. The exception names the API entity type, not
            // the server type.
            var orderType = apiKitchenOrder.OrderTypeId.HasValue
                ? ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(apiKitchenOrder.OrderTypeId.Value) ??
                    throw new EntityNotFoundException(apiKitchenOrder.OrderTypeId.Value, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType))
                : null;

            // Waiter follows the same rule as order type: absent means null, an unknown id throws.
            var waiter = apiKitchenOrder.WaiterId.HasValue
                ? ServiceFactory.Instance.ServerEntities.TryGet<IUser>(apiKitchenOrder.WaiterId.Value) ??
                    throw new EntityNotFoundException(apiKitchenOrder.WaiterId.Value, typeof(IxteMexApiV7::IxteMex.Api.Data.Security.IUser))
                : null;

            // The table is required, so an unknown table id always throws.
            var table = ServiceFactory.Instance.ServerEntities.TryGet<ITable>(apiKitchenOrder.TableId)
                        ?? throw new EntityNotFoundException(apiKitchenOrder.TableId, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable));

            // Number, open time and both guest counts are copied unchanged. Only entity ids are
            // replaced by resolved entities.
            var kitchenOrderDto = new KitchenOrderDto(
                baseOrderId: apiKitchenOrder.BaseOrderId,
                number: apiKitchenOrder.Number,
                orderType: orderType,
                table: table,
                waiter: waiter,
                orderOpenTime: apiKitchenOrder.OrderOpenTime,
                initialGuestsCount: apiKitchenOrder.InitialGuestsCount,
                actualGuestsCount: apiKitchenOrder.ActualGuestsCount,
                items: GetKitchenOrderItems(apiKitchenOrder.Items)
            );

            // Creation is handed to the kitchen service, whose returned Guid is passed back to the
            // caller.
            return ServiceFactory.Instance.Kitchen.CreateKitchenOrderFromApi(kitchenOrderDto);
        }

        /// <summary>
        /// Converts API cooking items into cash-server kitchen items in two phases. First it
        /// resolves every referenced id into a lookup table. Then it filters the items by kitchen
        /// relevance and builds the output DTOs from those tables.
        /// </summary>
        private IReadOnlyCollection<IKitchenOrderCookingItemDto> GetKitchenOrderItems(
            [NotNull] IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto>
                apiItems)
        {
            // Items are split by concrete type. An item that is neither a product item nor a
            // compound item matches neither OfType call and is dropped from the result.
            var productItems = apiItems.OfType<IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto>().ToList();
            // Each lookup table below gathers ids from items, modifiers and components, removes
            // duplicates, then fetches every id once with ToDictionary. Removing duplicates first
            // keeps ToDictionary from throwing on a repeated key, and one missing entity throws
            // EntityNotFoundException before any output item is built. StartWith only puts the
            // item's own id in front of its modifiers' ids, which does not affect the table.
            // Product ids for a compound item come from its common modifiers and its components,
            // not from the compound item itself.
            var compoundItems = apiItems.OfType<IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto>().ToList();


            // Get required cooking places

            var cookingPlaces = productItems
                .SelectMany(i => i.Modifiers.Select(m => m.CookingPlaceId).StartWith(i.CookingPlaceId))
                .Concat(compoundItems.SelectMany(i => i.CommonModifiers.Select(m => m.CookingPlaceId).StartWith(i.CookingPlaceId)
                    .Concat(i.PrimaryComponent.Modifiers.Select(m => m.CookingPlaceId))
                    .Concat(i.SecondaryComponent?.Modifiers.Select(m => m.CookingPlaceId) ?? Enumerable.Empty<Guid>())
                ))
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    cookingPlaceId => cookingPlaceId,
                    cookingPlaceId => ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSection>(cookingPlaceId) ??
                        throw new EntityNotFoundException(cookingPlaceId, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection)),
                    GuidComparer.Default
                );


            // Get required cooking place types

            var cookingPlaceTypes = productItems
                .SelectMany(i => i.Modifiers.Select(m => m.CookingPlaceTypeId).StartWith(i.CookingPlaceTypeId))
                .Concat(compoundItems.SelectMany(i => i.CommonModifiers.Select(m => m.CookingPlaceTypeId).StartWith(i.CookingPlaceTypeId)
                    .Concat(i.PrimaryComponent.Modifiers.Select(m => m.CookingPlaceTypeId))
                    .Concat(i.SecondaryComponent?.Modifiers.Select(m => m.CookingPlaceTypeId) ?? Enumerable.Empty<Guid>())
                ))
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    cookingPlaceTypeId => cookingPlaceTypeId,
                    cookingPlaceTypeId => ServiceFactory.Instance.ServerEntities.TryGet<ICookingPlaceType>(cookingPlaceTypeId) ??
                        throw new EntityNotFoundException(cookingPlaceTypeId, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.ICookingPlaceType)),
                    GuidComparer.Default
                );


            // Get required product sizes

            var productSizes = productItems
                .Where(i => i.ProductSizeId.HasValue)
                .Select(i => i.ProductSizeId.Value)
                .Concat(compoundItems.Where(i => i.ProductSizeId.HasValue).Select(i => i.ProductSizeId.Value))
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    productSizeId => productSizeId,
                    productSizeId => ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSizeId) ??
                        throw new EntityNotFoundException(productSizeId, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize))
                );


            // Get required products

            var products = productItems
                .SelectMany(i => i.Modifiers.Select(m => m.ProductId).StartWith(i.ProductId))
                .Concat(compoundItems.SelectMany(i => i.CommonModifiers.Select(m => m.ProductId)
                    .Concat(i.PrimaryComponent.Modifiers.Select(m => m.ProductId).StartWith(i.PrimaryComponent.ProductId))
                    .Concat(i.SecondaryComponent != null
                        ? i.SecondaryComponent.Modifiers.Select(m => m.ProductId).StartWith(i.SecondaryComponent.ProductId)
                        : Enumerable.Empty<Guid>())
                ))
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    productId => productId,
                    productId => ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(productId) ??
                        throw new EntityNotFoundException(productId, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct))
                );


            // Get required modifier schemas of compound items

            var modifiersSchemas = compoundItems
                .Select(i => i.ModifierSchemaId)
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    modifierSchemaId => modifierSchemaId,
                    modifierSchemaId => ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(modifierSchemaId) ??
                        throw new EntityNotFoundException(modifierSchemaId, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate))
                );


            // A product item is kept when its own product or any of its modifiers is a kitchen
            // entry for the cooking place it names. The same test then filters the modifiers. For
            // example, if the product is not a kitchen entry but one of three modifiers is, the
            // item is kept with just that one modifier. Every dictionary access here relies on the
            // lookup phase having collected the id; the query stays deferred until the final
            // ToList.
            var productKitchenOrderItems = productItems
                .Where(pi =>
                    ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId]) ||
                    pi.Modifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                )
                .Select(pi =>
                    new KitchenOrderProductItemDto(
                        baseOrderItemId: pi.BaseOrderItemId,
                        cookingPlace: cookingPlaces[pi.CookingPlaceId],
                        cookingPlaceType: cookingPlaceTypes[pi.CookingPlaceTypeId],
                        cookingTime: pi.CookingTime,
                        printTime: pi.PrintTime,
                        serveGroupNumber: pi.ServeGroupNumber,
                        orderRank: pi.OrderRank,
                        guestName: pi.GuestName,
                        comment: pi.Comment != null
                            ? new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted)
                            : null,
                        productSize: pi.ProductSizeId.HasValue ? productSizes[pi.ProductSizeId.Value] : null,
                        product: products[pi.ProductId],
                        itemSaleEventId: pi.ItemSaleEventId,
                        amount: pi.Amount,
                        modifiers: pi.Modifiers
                            .Where(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                            .Select(mi =>
                                new KitchenOrderModifierItemDto(
                                    baseOrderItemId: mi.BaseOrderItemId,
                                    cookingPlace: cookingPlaces[mi.CookingPlaceId],
                                    cookingPlaceType: cookingPlaceTypes[mi.CookingPlaceTypeId],
                                    cookingTime: mi.CookingTime,
                                    isSeparate: mi.IsSeparate,
                                    orderRank: mi.OrderRank,
                                    amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                                    isHidden: mi.IsHidden,
                                    product: products[mi.ProductId],
                                    itemSaleEventId: mi.ItemSaleEventId,
                                    amount: mi.Amount
                                )
                            )
                            .ToList()
                    )
                );

            // A compound item is kept if any part of it is a kitchen entry. The checks run in a
            // fixed order, and the first success returns true. Output parts are filtered with the
            // same test, so only kitchen-relevant modifiers are copied.
            var compoundKitchenOrderItems = compoundItems
                .Where(ci =>
                {
                    // Common modifiers are checked first, each against its own cooking place.
                    if (ci.CommonModifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])))
                        return true;

                    // The primary component's product is checked against the compound item's
                    // cooking place, because components carry no cooking place of their own here.
                    if (ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]))
                        return true;

                    // Primary component modifiers use their own cooking places, as other modifiers
                    // do.
                    if (ci.PrimaryComponent.Modifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])))
                        return true;

                    // Without a secondary component nothing is left to check, so the item is
                    // dropped.
                    if (ci.SecondaryComponent == null)
                        return false;

                    // The secondary component's product is likewise checked against the compound
                    // item's cooking place.
                    if (ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]))
                        return true;

                    // The last chance to keep the item: any secondary component modifier that is a
                    // kitchen entry.
                    return ci.SecondaryComponent.Modifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]));
                })
                .Select(ci =>
                    new KitchenOrderCompoundItemDto(
                        baseOrderItemId: ci.BaseOrderItemId,
                        cookingPlace: cookingPlaces[ci.CookingPlaceId],
                        cookingPlaceType: cookingPlaceTypes[ci.CookingPlaceTypeId],
                        cookingTime: ci.CookingTime,
                        printTime: ci.PrintTime,
                        serveGroupNumber: ci.ServeGroupNumber,
                        orderRank: ci.OrderRank,
                        guestName: ci.GuestName,
                        comment: ci.Comment != null
                            ? new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted)
                            : null,
                        productSize: ci.ProductSizeId.HasValue ? productSizes[ci.ProductSizeId.Value] : null,
                        modifierSchema: modifiersSchemas[ci.ModifierSchemaId],
                        commonModifiers: ci.CommonModifiers
                            .Where(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                            .Select(mi =>
                                new KitchenOrderModifierItemDto(
                                    baseOrderItemId: mi.BaseOrderItemId,
                                    cookingPlace: cookingPlaces[mi.CookingPlaceId],
                                    cookingPlaceType: cookingPlaceTypes[mi.CookingPlaceTypeId],
                                    cookingTime: mi.CookingTime,
                                    isSeparate: mi.IsSeparate,
                                    orderRank: mi.OrderRank,
                                    amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                                    isHidden: mi.IsHidden,
                                    product: products[mi.ProductId],
                                    itemSaleEventId: mi.ItemSaleEventId,
                                    amount: mi.Amount
                                )
                            )
                            .ToList(),
                        primaryComponent: new KitchenOrderCompoundItemComponentDto(
                            baseCompoundItemComponentId: ci.PrimaryComponent.BaseCompoundItemComponentId,
                            product: products[ci.PrimaryComponent.ProductId],
                            itemSaleEventId: ci.PrimaryComponent.ItemSaleEventId,
                            amount: ci.PrimaryComponent.Amount,
                            modifiers: ci.PrimaryComponent.Modifiers
                                .Where(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                                .Select(mi =>
                                    new KitchenOrderModifierItemDto(
                                        baseOrderItemId: mi.BaseOrderItemId,
                                        cookingPlace: cookingPlaces[mi.CookingPlaceId],
                                        cookingPlaceType: cookingPlaceTypes[mi.CookingPlaceTypeId],
                                        cookingTime: mi.CookingTime,
                                        isSeparate: mi.IsSeparate,
                                        orderRank: mi.OrderRank,
                                        amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                                        isHidden: mi.IsHidden,
                                        product: products[mi.ProductId],
                                        itemSaleEventId: mi.ItemSaleEventId,
                                        amount: mi.Amount
                                    )
                                )
                                .ToList()
                        ),
                        secondaryComponent: ci.SecondaryComponent == null ? null : new KitchenOrderCompoundItemComponentDto(
                            baseCompoundItemComponentId: ci.SecondaryComponent.BaseCompoundItemComponentId,
                            product: products[ci.SecondaryComponent.ProductId],
                            itemSaleEventId: ci.SecondaryComponent.ItemSaleEventId,
                            amount: ci.SecondaryComponent.Amount,
                            modifiers: ci.SecondaryComponent.Modifiers
                                .Where(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                                .Select(mi =>
                                    new KitchenOrderModifierItemDto(
                                        baseOrderItemId: mi.BaseOrderItemId,
                                        cookingPlace: cookingPlaces[mi.CookingPlaceId],
                                        cookingPlaceType: cookingPlaceTypes[mi.CookingPlaceTypeId],
                                        cookingTime: mi.CookingTime,
                                        isSeparate: mi.IsSeparate,
                                        orderRank: mi.OrderRank,
                                        amountIndependentOfParentAmount: mi.AmountIndependentOfParentAmount,
                                        isHidden: mi.IsHidden,
                                        product: products[mi.ProductId],
                                        itemSaleEventId: mi.ItemSaleEventId,
                                        amount: mi.Amount
                                    )
                                )
                                .ToList()
                        )
                    )
                );

            // The explicit type argument lets two sequences of different DTO types join under
            // their shared interface. ToList runs both deferred queries once, doing the filtering
            // and DTO construction at this point. All product items come before all compound
            // items, whatever their order in the input.
            return productKitchenOrderItems.Concat<IKitchenOrderCookingItemDto>(
                compoundKitchenOrderItems
            ).ToList();
        }
#pragma warning restore 618
    }
}
