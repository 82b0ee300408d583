/*
 * Exposes cash-server operations to the API as a marshal-by-reference service: it sends a delivery
 * SMS, reads the server URL, registers a delivery terminal, returns the session's last user, and
 * creates or deletes kitchen orders. Both kitchen operations first check the MainCash flag and
 * refuse with ConstraintViolationException on any other cash. Creating a kitchen order turns each
 * referenced ID (order type, waiter, table) into a server entity, throwing EntityNotFoundException
 * for unknown IDs. GetKitchenOrderItems then looks up every referenced cooking place, cooking
 * place type, size, product and modifier schema once, builds cash-server item DTOs, and drops
 * items that contain no kitchen order entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Delivery;
using IxteMex.Api.Data.Events;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V7Preview3.Data;
using IxteMex.Api.V7Preview3.Extensions;
using IxteMex.Model;
using ICookingPlaceType = IxteMex.Api.Data.Orders.ICookingPlaceType;
using ICookingPlaceTypeData = Brarovo.CashServer.Services.Data.ICookingPlaceType;
using IKitchenOrderCookingItemDto = IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto;
using IKitchenOrderCookingItemDtoData = Brarovo.CashServer.Services.Kitchen.IKitchenOrderCookingItemDto;
using IModifierSchema = IxteMex.Api.Data.Assortment.ICompoundItemTemplate;
using IModifierSchemaData = Brarovo.CashServer.Services.Data.IModifierSchema;
using IOrderType = IxteMex.Api.Data.Organization.IOrderType;
using IOrderTypeData = Brarovo.CashServer.Services.Data.IOrderType;
using IProduct = IxteMex.Api.Data.Assortment.IProduct;
using IProductData = Brarovo.CashServer.Services.Data.IProduct;
using IProductSize = IxteMex.Api.Data.Assortment.IProductSize;
using IProductSizeData = Brarovo.CashServer.Services.Data.IProductSize;
using IRestaurantSection = IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using IRestaurantSectionData = Brarovo.CashServer.Services.Data.IRestaurantSection;
using ITable = IxteMex.Api.Data.Organization.Sections.ITable;
using ITableData = Brarovo.CashServer.Services.Data.ITable;
using IUser = IxteMex.Api.Data.Security.IUser;
using IUserData = Brarovo.CashServer.Services.Data.IUser;
using KitchenOrderCompoundItemComponentDto = Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemComponentDto;
using KitchenOrderCompoundItemDto = IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto;
using KitchenOrderCompoundItemDtoData = Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemDto;
using KitchenOrderDto = IxteMex.Api.Data.Kitchen.KitchenOrderDto;
using KitchenOrderDtoData = Brarovo.CashServer.Services.Kitchen.KitchenOrderDto;
using KitchenOrderItemCommentDto = Brarovo.CashServer.Services.Kitchen.KitchenOrderItemCommentDto;
using KitchenOrderModifierItemDto = Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto;
using KitchenOrderProductItemDto = IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto;
using KitchenOrderProductItemDtoData = Brarovo.CashServer.Services.Kitchen.KitchenOrderProductItemDto;
using SmsSendingResultDto = IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;
using BrarovoServiceConnectionException = Brarovo.Data.BrarovoServiceConnectionException;
using BrarovoServiceInternalException = Brarovo.Data.BrarovoServiceInternalException;
using IServerEntities = Brarovo.CashServer.Services.IServerEntities;
using ServerFactoryInstance = Brarovo.CashServer.Services.ServiceFactory;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V7Preview3 {
  /// <summary>
  /// Derives from MarshalByRefObject, so callers in another application domain work through a proxy
  /// to this one instance rather than a copy.
  /// </summary>
  internal sealed class InternalOperationService : MarshalByRefObject, IInternalOperationService {
    /// <summary>
    /// Returning null gives the remoting lease no expiry, so an idle proxy to this service is not
    /// disconnected by lifetime management.
    /// </summary>
    public override object InitializeLifetimeService() {
      return null;
    }

    #region IInternalOperationService

    /// <summary>
    /// Sends a delivery SMS through the cash server and waits for the reply. phone, message and
    /// deliveryOrder are required. A server-side failure is reported in the result rather than
    /// thrown.
    /// </summary>
    public SmsSendingResultDto SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder) {
      // All three checks run before the SMS service is touched, so a missing argument never
      // produces a partial request.
      if (phone == null) {
        throw new ArgumentNullException("phone");
      }
      if (message == null) {
        throw new ArgumentNullException("message");
      }
      if (deliveryOrder == null) {
        throw new ArgumentNullException("deliveryOrder");
      }

      try {
        // CallSync blocks until the cash server replies. The order number is formatted with the
        // invariant culture, so the digits do not depend on the thread culture, and the same
        // string fills both comment and personalOrderNumber. The delivery status passes through
        // two conversions: first from the API status to the cash-server delivery status, then to
        // the server status.
        var result =
          ServiceClientFactory
            .SmsSendingService
            .SendSms(
              new SmsSendingRequest(
                message: message,
                phone: phone,
                comment: orderNumber.ToString(CultureInfo.InvariantCulture),
                personalOrderNumber: orderNumber.ToString(CultureInfo.InvariantCulture),
                deliveryId: deliveryOrder.DeliveryId,
                deliveryStatus: deliveryOrder.DeliveryStatus.ToCashServerDeliveryStatus().ToServerStatus(),
                sum: deliveryOrder.FullSum,
                deliveryComment: deliveryOrder.Comment,
                orderTypeName: deliveryOrder.OrderType.Name,
                orderTypeOriginName: deliveryOrder.OriginName,
                phonesToCopy: false))
            .CallSync();

        // Only the error flag and text of the server reply are passed back to the caller.
        return
          new SmsSendingResultDto {
            IsError = result.IsError,
            ErrorText = result.ErrorText
          };
      } catch (BrarovoServiceConnectionException ex) {
        // A connection failure is the one case that escapes as an exception; it becomes the API's
        // ServerConnectionException and carries only the message text.
        throw new ServerConnectionException(ex.Message);
      } catch (BrarovoServiceInternalException ex) {
        // An internal server error does not throw. It returns a result with IsError set to true
        // and the exception message as ErrorText.
        return
          new SmsSendingResultDto {
            IsError = true,
            ErrorText = ex.Message
          };
      }
    }

    /// <summary>
    /// Reads the URL from the cash server configuration and returns its string form.
    /// </summary>
    public string GetServerUrl() {
      return ServerFactoryInstance.Instance.Config.CashServerConfig.ServerUrl.ToString();
    }

    /// <summary>
    /// Forwards the ID unchanged to the delivery terminal registry.
    /// </summary>
    public void RegisterDeliveryTerminal(Guid deliveryTerminalId) {
      ServerFactoryInstance.Instance.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
    }

    /// <summary>
    /// Maps the model's last user of the active session to the API user type through a fresh
    /// Projector.
    /// </summary>
    public IUser GetLastUser() {
      var projector = new Projector();
      return projector.CreateFrom(ModelFactoryBase.Instance.ActiveSession.LastUser);
    }

    public void DeleteKitchenOrderItems(Guid baseOrderId) {
      // Deleting is only allowed on the main cash; on any other cash nothing is forwarded to the
      // kitchen service.
      if (!ServerFactoryInstance.Instance.MainCash.IsMainCash) {
        throw new ConstraintViolationException("KKitchen order items deleting is supported for main cash only.");
      }

      ServerFactoryInstance.Instance.Kitchen.DeleteKitchenOrderItemsFromApi(baseOrderId);
    }

    public Guid CreateKitchenOrder(KitchenOrderDto apiKitchenOrder) {
      if (!ServerFactoryInstance.Instance.MainCash.IsMainCash) {
        throw new ConstraintViolationException("Kitchen order creating is supported for main cash only.");
      }

      // The order type is optional. With no ID, null is passed on; with an ID that the server does
      // not know, the call throws. The cast gives both branches of the conditional a common type
      // with null.
      var orderTypeData = apiKitchenOrder.OrderTypeId.HasValue
        ? (IOrderTypeData) ServerFactoryInstance.Instance.ServerEntities.TryGet<IOrderTypeData>(apiKitchenOrder.OrderTypeId.Value)
          ?? throw new EntityNotFoundException(apiKitchenOrder.OrderTypeId.Value, typeof(IOrderType))
        : null;

      // The waiter follows the same rule as the order type: an absent ID gives null, an unknown ID
      // throws.
      var waiterData = apiKitchenOrder.WaiterId.HasValue
        ? (IUserData) ServerFactoryInstance.Instance.ServerEntities.TryGet<IUserData>(apiKitchenOrder.WaiterId.Value)
          ?? throw new EntityNotFoundException(apiKitchenOrder.WaiterId.Value, typeof(IUser))
        : null;

      // The table is required: there is no null branch, so an unknown table ID always throws.
      var tableData = (ITableData) ServerFactoryInstance.Instance.ServerEntities.TryGet<ITableData>(apiKitchenOrder.TableId)
        ?? throw new EntityNotFoundException(apiKitchenOrder.TableId, typeof(ITable));

      // Constructor arguments are evaluated left to right, so order type, waiter and table lookups
      // fail before any item is converted. GetKitchenOrderItems runs last and can itself throw
      // EntityNotFoundException for entities referenced by items.
      var apiKitchenOrderData =
        new KitchenOrderDtoData(
          apiKitchenOrder.BaseOrderId,
          apiKitchenOrder.Number,
          orderTypeData,
          tableData,
          waiterData,
          apiKitchenOrder.OrderOpenTime,
          apiKitchenOrder.InitialGuestsCount,
          apiKitchenOrder.ActualGuestsCount,
          this.GetKitchenOrderItems(apiKitchenOrder.Items));

      // The returned Guid comes straight from the kitchen service.
      return ServerFactoryInstance.Instance.Kitchen.CreateKitchenOrderFromApi(apiKitchenOrderData);
    }

    #endregion IInternalOperationService

    #region private methods

    /// <summary>
    /// Converts API kitchen items to cash-server items in two stages. First, eager dictionaries
    /// resolve every referenced ID, so an unknown ID throws before any item is built. Then deferred
    /// queries filter and build product items and compound items, keeping only items and modifiers
    /// that IsKitchenOrderEntry accepts.
    /// </summary>
    private IReadOnlyCollection<IKitchenOrderCookingItemDtoData> GetKitchenOrderItems(IReadOnlyCollection<IKitchenOrderCookingItemDto> apiItems) {
      // The input is split by concrete type. An item of any other IKitchenOrderCookingItemDto
      // implementation matches neither OfType call and does not appear in the result.
      var apiProductItems = apiItems.OfType<KitchenOrderProductItemDto>().ToList();
      var apiCompoundItems = apiItems.OfType<KitchenOrderCompoundItemDto>().ToList();

      // StartWith puts an item's own cooking place ahead of its modifiers' places. Compound items
      // add common, primary and (if present) secondary component modifiers; components carry no
      // place of their own. Example: two product items at place A, one with a modifier at place B,
      // give the set {A, B} and two TryGet calls.
      var cookingPlaces = apiProductItems.SelectMany(i => i.Modifiers.Select(m => m.CookingPlaceId).StartWith(i.CookingPlaceId))
        .Concat(apiCompoundItems.SelectMany(i => i.CommonModifiers.Select(m => m.CookingPlaceId).StartWith(i.CookingPlaceId).Concat(i.PrimaryComponent.Modifiers.Select(m => m.CookingPlaceId)).Concat((i.SecondaryComponent?.Modifiers.Select(m => m.CookingPlaceId)) ?? Enumerable.Empty<Guid>())))
        .Distinct(GuidComparer.Default)
        .ToDictionary(
          cookingPlaceId => cookingPlaceId,
          cookingPlaceId => (ServerFactoryInstance.Instance.ServerEntities.TryGet<IRestaurantSectionData>(cookingPlaceId))
                            ?? throw new EntityNotFoundException(cookingPlaceId, typeof(IRestaurantSection)),
          GuidComparer.Default);

      // Cooking place types are collected from exactly the same sources as cooking places, so
      // every place referenced later also has its type in this dictionary.
      var cookingPlaceTypes = apiProductItems.SelectMany(i => i.Modifiers.Select(m => m.CookingPlaceTypeId).StartWith(i.CookingPlaceTypeId))
        .Concat(apiCompoundItems.SelectMany(i => i.CommonModifiers.Select(m => m.CookingPlaceTypeId).StartWith(i.CookingPlaceTypeId).Concat(i.PrimaryComponent.Modifiers.Select(m => m.CookingPlaceTypeId)).Concat((i.SecondaryComponent?.Modifiers.Select(m => m.CookingPlaceTypeId)) ?? Enumerable.Empty<Guid>())))
        .Distinct(GuidComparer.Default)
        .ToDictionary(
          cookingPlaceTypeId => cookingPlaceTypeId,
          cookingPlaceTypeId => (ServerFactoryInstance.Instance.ServerEntities.TryGet<ICookingPlaceTypeData>(cookingPlaceTypeId))
                                ?? throw new EntityNotFoundException(cookingPlaceTypeId, typeof(ICookingPlaceType)),
          GuidComparer.Default);

      // Only items that specify a size contribute; modifiers and components carry no size ID, and
      // items without one later get a null size.
      var productSizes = apiProductItems.Where(i => i.ProductSizeId.HasValue).Select(i => i.ProductSizeId.Value)
        .Concat(apiCompoundItems.Where(i => i.ProductSizeId.HasValue).Select(i => i.ProductSizeId.Value))
        .Distinct(GuidComparer.Default)
        .ToDictionary(
          productSizeId => productSizeId,
          productSizeId => (ServerFactoryInstance.Instance.ServerEntities.TryGet<IProductSizeData>(productSizeId))
                           ?? throw new EntityNotFoundException(productSizeId, typeof(IProductSize)));

      // For compound items the products come from the components and all modifiers, not from the
      // compound item itself. The secondary component adds its product and modifiers only when it
      // exists.
      var products = apiProductItems.SelectMany(i => i.Modifiers.Select(m => m.ProductId).StartWith(i.ProductId))
        .Concat(apiCompoundItems.SelectMany(i => i.CommonModifiers.Select(m => m.ProductId).Concat(i.PrimaryComponent.Modifiers.Select(m => m.ProductId).StartWith(i.PrimaryComponent.ProductId)).Concat(i.SecondaryComponent != null ? i.SecondaryComponent.Modifiers.Select(m => m.ProductId).StartWith(i.SecondaryComponent.ProductId) : Enumerable.Empty<Guid>())))
        .Distinct(GuidComparer.Default)
        .ToDictionary(
          productId => productId,
          productId => (ServerFactoryInstance.Instance.ServerEntities.TryGet<IProductData>(productId))
                       ?? throw new EntityNotFoundException(productId, typeof(IProduct)));

      // Each compound item references exactly one modifier schema. Product items add none, so this
      // dictionary is empty when there are no compound items.
      var modifiersSchemas = apiCompoundItems.Select(i => i.ModifierSchemaId)
        .Distinct(GuidComparer.Default)
        .ToDictionary(
          modifierSchemaId => modifierSchemaId,
          modifierSchemaId => (ServerFactoryInstance.Instance.ServerEntities.TryGet<IModifierSchemaData>(modifierSchemaId))
                              ?? throw new EntityNotFoundException(modifierSchemaId, typeof(IModifierSchema)));

      // A product item is kept if its own product at its place, or any of its modifiers, is a
      // kitchen order entry; only qualifying modifiers are copied. Example: a product that is not
      // an entry with two modifiers, one an entry, yields an item with one modifier. A null
      // comment stays null; a missing size gives null.
      var products_ = apiProductItems
        .Where(pi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId])
                     || pi.Modifiers.Any(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])))
        .Select(pi => new KitchenOrderProductItemDtoData(
          pi.BaseOrderItemId, cookingPlaces[pi.CookingPlaceId], cookingPlaceTypes[pi.CookingPlaceTypeId],
          pi.CookingTime, pi.PrintTime, pi.ServeGroupNumber, pi.OrderRank, pi.GuestName, pi.Comment == null ? null : new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
          pi.ProductSizeId.HasValue ? productSizes[pi.ProductSizeId.Value] : null, products[pi.ProductId],
          pi.ItemSaleEventId, pi.Amount,
          pi.Modifiers.Where(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
            .Select(mi =>
              new KitchenOrderModifierItemDto(
                mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId], cookingPlaceTypes[mi.CookingPlaceTypeId], mi.CookingTime,
                mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, products[mi.ProductId], mi.ItemSaleEventId, mi.Amount))
            .ToList()));

      // A compound item is kept if any common modifier, either component's product or any
      // component modifier qualifies. Component products are tested against the compound item's
      // cooking place, because components have none. The primary component is always built; the
      // secondary one is null when absent. All three modifier lists are filtered with the same
      // test.
      var compoundItems = apiCompoundItems
        .Where(ci =>
          ci.CommonModifiers.Any(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
          || ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId])
          || ci.PrimaryComponent.Modifiers.Any(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
          || ((ci.SecondaryComponent != null)
              && (ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId])
                  || ci.SecondaryComponent.Modifiers.Any(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])))))
        .Select(ci => new KitchenOrderCompoundItemDtoData(
          ci.BaseOrderItemId, cookingPlaces[ci.CookingPlaceId], cookingPlaceTypes[ci.CookingPlaceTypeId],
          ci.CookingTime, ci.PrintTime, ci.ServeGroupNumber, ci.OrderRank, ci.GuestName, ci.Comment == null ? null : new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
          ci.ProductSizeId.HasValue ? productSizes[ci.ProductSizeId.Value] : null, modifiersSchemas[ci.ModifierSchemaId],
          ci.CommonModifiers.Where(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
            .Select(mi =>
              new KitchenOrderModifierItemDto(
                mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId], cookingPlaceTypes[mi.CookingPlaceTypeId], mi.CookingTime,
                mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, products[mi.ProductId], mi.ItemSaleEventId, mi.Amount))
            .ToList(),
          new KitchenOrderCompoundItemComponentDto(
            ci.PrimaryComponent.BaseCompoundItemComponentId, products[ci.PrimaryComponent.ProductId], ci.PrimaryComponent.ItemSaleEventId, ci.PrimaryComponent.Amount,
            ci.PrimaryComponent.Modifiers.Where(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
              .Select(mi =>
                new KitchenOrderModifierItemDto(
                  mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId], cookingPlaceTypes[mi.CookingPlaceTypeId], mi.CookingTime,
                  mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, products[mi.ProductId], mi.ItemSaleEventId, mi.Amount))
              .ToList()),
          ci.SecondaryComponent == null ? null : new KitchenOrderCompoundItemComponentDto(
            ci.SecondaryComponent.BaseCompoundItemComponentId, products[ci.SecondaryComponent.ProductId], ci.SecondaryComponent.ItemSaleEventId, ci.SecondaryComponent.Amount,
            ci.SecondaryComponent.Modifiers.Where(mi => ServerFactoryInstance.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
              .Select(mi =>
                new KitchenOrderModifierItemDto(
                  mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId], cookingPlaceTypes[mi.CookingPlaceTypeId], mi.CookingTime,
                  mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, products[mi.ProductId], mi.ItemSaleEventId, mi.Amount))
              .ToList())));

      // Product items come first, then compound items, each in input order. Both queries are
      // deferred, so the IsKitchenOrderEntry calls and dictionary reads happen when ToList runs
      // here.
      return products_.Concat<IKitchenOrderCookingItemDtoData>(compoundItems).ToList();
    }

    #endregion private methods
  }
}
