extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using IxteMexApiV9::IxteMex.Api.V9;
using IDeliveryOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V9
{
  /// <summary>
  /// What you should know about this class:
  /// 1) it is singleton per connection 
  ///    i.e.
  ///    - adapter 1 has adapter service's operation service instance 1
  ///    - adapter 2 has adapter service's operation service instance 2
  ///    Be careful when you put instance state here (you should not).
  /// </summary>
  internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
  {
    /// <summary>Получить список изменившихся заказов на доставку после указанной ревизии</summary>
    /// <remarks>Изменившимися заказами считаются:
    /// 1. созданные после указанной ревизии
    /// 2. измененные (например, изменилось состояние)  после указанной ревизии
    /// 3. удаленные после указанной ревизии
    /// По устройству <see cref="RevisionsProvider"/> гарантируется, что каждая ревизия сущности (заказа) уникальна.
    /// Соответсвенно ревизия любого изменения точно больше, чем <paramref name="revisionFrom"/></remarks>
    /// <param name="revisionFrom">Последняя ревизия клиента</param>
    /// <returns>Список измененных заказов и текущая ревизия запроса (максимальная ревизия изменившихся заказов либо <paramref name="revisionFrom"/> если ничего не изменилось)</returns>
    private static ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders(int revisionFrom)
    {
      // выбираем все заказы с допустимым статусом, измененные после переданной ревизии клиента
      var liveOrders = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.LocalRevision > revisionFrom &&
                                                                           order.IsOrderStatusValid(true));

      // выбираем все id заказов удаленных после переданной ревизии клиента
      var dataChangedOrders = Services.FrontEntities.GetDeletedFrontEntities<IDeliveryOrderEntity>(revisionFrom);

      // A deleted id wins over a live copy: live rows whose id is in the deleted map are dropped,
      // so each id appears once, with null data and the deletion revision. The result revision is
      // the max over both parts; with nothing changed it stays revisionFrom, so a client that
      // passes it back gets an empty set next time. Example: live revisions 12 and 15 plus a
      // deletion at 17 after revisionFrom 10 return 17.
      var projector = new Projector();

      // Проецируем измененные заказы и добавляем заказы, удаленные после переданной ревизии клиента
      var result = liveOrders
          .Where(o => !dataChangedOrders.ContainsKey(o.Id))
          .Select(o => new ChangedEntity<IDeliveryOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision))
        .Concat(dataChangedOrders.Select(o => new ChangedEntity<IDeliveryOrder>(o.Key, null, o.Value)))
        .ToList();
      // Вернуть измененные заказы и максимальную ревизию в ней
      return result.Count > 0
        ? new ChangedEntities<IDeliveryOrder>(result, result.Max(e => e.Revision))
        : new ChangedEntities<IDeliveryOrder>(Array.Empty<ChangedEntity<IDeliveryOrder>>(), revisionFrom);
    }

    /// <summary>Получить список изменившихся заказов на кухне после указанной ревизии</summary>
    /// <remarks>Изменившимися заказами считаются:
    /// 1. созданные после указанной ревизии
    /// 2. измененные (например, изменилось состояние)  после указанной ревизии
    /// 3. удаленные после указанной ревизии
    /// По устройству <see cref="RevisionsProvider"/> гарантируется, что каждая ревизия сущности (заказа) уникальна.
    /// Соответсвенно ревизия любого изменения точно больше, чем <paramref name="revisionFrom"/></remarks>
    /// <param name="revisionFrom">Последняя ревизия клиента</param>
    /// <returns>Список измененных заказов и текущая ревизия запроса (максимальная ревизия изменившихся заказов либо <paramref name="revisionFrom"/> если ничего не изменилось)</returns>
    private static ChangedEntities<IKitchenOrder> GetChangedKitchenOrders(int revisionFrom)
    {
      // выбираем все заказы, измененные после переданной ревизии клиента
      var liveOrders = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(order => order.LocalRevision > revisionFrom);

      // выбираем все id заказов удаленных после переданной ревизии клиента
      var dataChangedOrders = Services.FrontEntities.GetDeletedFrontEntities<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(revisionFrom);

      // Same merge as for delivery orders, but live kitchen orders are not filtered by status, so
      // every order with LocalRevision above revisionFrom is reported unless its id is in the
      // deleted map.
      var projector = new Projector();

      // Проецируем измененные заказы и добавляем заказы, удаленные после переданной ревизии клиента
      var result = liveOrders
          .Where(o => !dataChangedOrders.ContainsKey(o.Id))
          .Select(o => new ChangedEntity<IKitchenOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision))
        .Concat(dataChangedOrders.Select(o => new ChangedEntity<IKitchenOrder>(o.Key, null, o.Value)))
        .ToList();
      // Вернуть измененные заказы и максимальную ревизию в ней
      return result.Count > 0
        ? new ChangedEntities<IKitchenOrder>(result, result.Max(e => e.Revision))
        : new ChangedEntities<IKitchenOrder>(Array.Empty<ChangedEntity<IKitchenOrder>>(), revisionFrom);
    }

    /// <summary>Получить список изменившихся резервов после указанной ревизии</summary>
    /// <remarks>Изменившимися резервами считаются:
    /// 1. созданные после указанной ревизии
    /// 2. измененные (например, изменилось состояние)  после указанной ревизии
    /// 3. удаленные после указанной ревизии
    /// По устройству <see cref="RevisionsProvider"/> гарантируется, что каждая ревизия сущности (резерва) уникальна.
    /// Соответсвенно ревизия любого изменения точно больше, чем <paramref name="revisionFrom"/></remarks>
    /// <param name="revisionFrom">Последняя ревизия клиента</param>
    /// <returns>Список измененных резервов и текущая ревизия запроса (максимальная ревизия изменившихся резервов либо <paramref name="revisionFrom"/> если ничего не изменилось)</returns>
    private static ChangedEntities<IReserve> GetChangedReserves(int revisionFrom)
    {
      // выбираем все резервы, измененные после переданной ревизии клиента
      var liveReserves = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve => reserve.LocalRevision > revisionFrom);

      // выбираем все id резервов, удаленных после переданной ревизии клиента
      var dataChangedReserves = Services.FrontEntities.GetDeletedFrontEntities<Brarovo.CashServer.Services.Data.IReserveEntity>(revisionFrom);

      // Same merge for reserves: a reserve found both live and deleted is reported only as
      // deleted, with null data and the revision from the deleted map.
      var projector = new Projector();

      // Проецируем измененные резервы и добавляем резервы, удаленные после переданной ревизии клиента
      var result = liveReserves
          .Where(o => !dataChangedReserves.ContainsKey(o.Id))
          .Select(o => new ChangedEntity<IReserve>(o.Id, projector.CreateFrom(o), o.LocalRevision))
        .Concat(dataChangedReserves.Select(o => new ChangedEntity<IReserve>(o.Key, null, o.Value)))
        .ToList();
      // Вернуть измененные резервы и максимальную ревизию в ней
      return result.Count > 0
        ? new ChangedEntities<IReserve>(result, result.Max(e => e.Revision))
        : new ChangedEntities<IReserve>(Array.Empty<ChangedEntity<IReserve>>(), revisionFrom);
    }

    private static string TryGetOrderExternalDataByKey(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, string key)
    {
      // A null, empty or whitespace key is rejected before lookup rather than returning null.
      if (string.IsNullOrWhiteSpace(key))
        throw new ArgumentException("key must be non-empty string.");

      // Returns null when the key is absent or its entry has no data, so callers cannot tell a
      // missing key from an empty value.
      return order.ExternalData.GetOrDefault(key)?.Data;
    }

    private static IReadOnlyDictionary<string, string> GetOrderAllExternalData(Brarovo.CashServer.Services.Data.Orders.IBaseOrder order, bool isPublicOnly)
    {
      if (!isPublicOnly)
        return order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);

      // Only entries flagged IsPublic are copied; the dictionary is a new snapshot, so later
      // changes to the order do not show in it.
      return order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
    }

    // Метод вынесен из OperationService для того, чтобы мы могли закрыть к нему доступ в локальной версии сервера,
    // и при этом использовать его на удаленной версии. Дополнительных проверок на права доступа не производится.
    private static IReadOnlyList<Brarovo.CashServer.Services.Data.IDonationType> GetDonationTypesCompatibleWith(Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity order)
    {
      // The order is checked here because the call below would otherwise fail on a null order with
      // a less clear error.
      if (order == null)
        throw new ArgumentNullException(nameof(order));

      // The donation types come from the order itself, with true passed through unchanged.
      return order.GetAvailableDonationTypes(true);
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.IProduct> GetActiveProducts()
    {
      // The two rounding products are always left out here, on top of deleted ones and those not
      // visible in the current department.
      return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProduct>(product => product.Id != Brarovo.Data.PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id &&
                                                                             product.Id != Brarovo.Data.PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
                                                 .Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.IProduct> GetAllProducts()
    {
      // Unlike GetActiveProducts, this keeps deleted products and the rounding products; only
      // department visibility filters them.
      return Services.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IProduct>()
                                    .Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.ISimpleChoiceBinding> GetSimpleModifiers(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
    {
      if (product == null)
        throw new ArgumentNullException("product");
      // Bindings are checked against the given price category only; the other IsValid arguments
      // are null or false.
      return product.SimpleModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.IGroupChoiceBinding> GetGroupModifiers(Brarovo.CashServer.Services.Data.IProduct product, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
    {
      if (product == null)
        throw new ArgumentNullException("product");
      // Same validity check as for simple modifiers, applied to group bindings.
      return product.GroupModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.ISimpleChoiceBinding> GetCommonSimpleModifiers(Brarovo.CashServer.Services.Data.IModifierSchema modifierSchema, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
    {
      if (modifierSchema == null)
        throw new ArgumentNullException("modifierSchema");
      // Common modifiers are the non-splittable bindings of the schema; the splittable ones are
      // returned by GetSplittableSimpleModifiers, so the two lists never overlap.
      return modifierSchema.SimpleModifiers.Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.IGroupChoiceBinding> GetCommonGroupModifiers(Brarovo.CashServer.Services.Data.IModifierSchema modifierSchema, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
    {
      if (modifierSchema == null)
        throw new ArgumentNullException("modifierSchema");
      // Non-splittable group bindings only; the splittable ones come from
      // GetSplittableGroupModifiers.
      return modifierSchema.GroupModifiers.Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.ISimpleChoiceBinding> GetSplittableSimpleModifiers(Brarovo.CashServer.Services.Data.IModifierSchema modifierSchema, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
    {
      if (modifierSchema == null)
        throw new ArgumentNullException("modifierSchema");
      // Splittable bindings only, with the same validity check against the price category as the
      // common ones.
      return modifierSchema.SimpleModifiers.Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
    }

    private static IEnumerable<Brarovo.CashServer.Services.Data.IGroupChoiceBinding> GetSplittableGroupModifiers(Brarovo.CashServer.Services.Data.IModifierSchema modifierSchema, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
    {
      if (modifierSchema == null)
        throw new ArgumentNullException("modifierSchema");
      // Splittable group bindings only, with the same validity check as GetCommonGroupModifiers.
      return modifierSchema.GroupModifiers.Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
    }

    /// <summary>
    /// Возвращает dto иерархического меню: верхнеуровневые группы товаров и товары.
    /// </summary>
    private static HierarchicalMenu GetHierarchicalMenu()
    {
      // One projector is shared by groups and products of the menu.
      var projector = new Projector();
      var result = new HierarchicalMenu();

      // выбираем и проецируем все группы товаров верхнего уровня
      result.ProductGroups = Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
        .Where(productGroup => productGroup.Parent == null)
        .Where(productGroup => Services.Products.IsVisibleInCurrentDepartment(productGroup))
        .OrderBy(productGroup => productGroup.Position)
        .ThenBy(productGroup => productGroup.Name)
        .Select(projector.CreateFrom).ToList();

      // выбираем и проецируем все товары верхнего уровня
      result.Products = GetActiveProducts()
        .Where(product => product.Parent == null)
        .OrderBy(product => product.Position)
        .ThenBy(product => product.Name)
        .Select(projector.CreateFrom).ToList();

      // Both lists are materialized, so the result does not query entities again when read.
      return result;
    }
  }
}
