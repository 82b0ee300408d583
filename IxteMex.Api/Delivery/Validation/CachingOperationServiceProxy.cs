/*
 * Wraps an IOperationService so that repeated lookups during delivery validation go through stored
 * results. Each keyed lookup uses a Cache whose factory delegate calls the wrapped service. The
 * price category, delivery section and payment types are held in Lazy fields, and two host
 * settings sit in nullable fields filled on first use. Most public methods just index the matching
 * cache. Modifier lookups pass ClientPriceCategory, so the first of them also queries the host
 * terminals group. GetPrice and GetProductsByOrder are not cached and do their work on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.SDK.Extensions;
using IxteMex.Api.Data.DataTransferObjects;
using DeliverySettingsServiceType = IxteMex.Api.Data.Organization.DeliverySettingsServiceType;


namespace IxteMex.Api.Delivery.Validation
{
  internal sealed class CachingOperationServiceProxy : IOperationServiceProxy
  {
    /// <summary>
    /// The wrapped service, called by the cache factories and Lazy initializers, and called
    /// directly by GetPrice and the host-settings getters.
    /// </summary>
    private readonly IOperationService operationService;

    private readonly Cache<Guid, IDiscountType> tryGetDiscountTypeByIdCache;
    private readonly Cache<Guid, IDiscountCard> tryGetDiscountCardByIdCache;
    private readonly Cache<IDiscountType, bool> isActiveForDeliveriesCache;
    private readonly Cache<Guid, IProduct> tryGetProductByIdCache;
    private readonly Cache<Guid, IProductSize> tryGetProductSizeByIdCache;
    private readonly Cache<Guid, IProductGroup> tryGetProductGroupByIdCache;
    private readonly Cache<Guid, IDeliveryOrder> tryGetDeliveryOrderByIdCache;
    private readonly Cache<IProduct, IReadOnlyList<IGroupModifier>> getGroupModifiersByProductCache;
    private readonly Cache<IProduct, IReadOnlyList<ISimpleModifier>> getSimpleModifiersByProductCache;
    private readonly Cache<ICompoundItemTemplate, IReadOnlyList<IGroupModifier>> getCommonGroupModifiersByCompoundItemTemplateCache;
    private readonly Cache<ICompoundItemTemplate, IReadOnlyList<ISimpleModifier>> getCommonSimpleModifiersByCompoundItemTemplate;
    private readonly Cache<ICompoundItemTemplate, IReadOnlyList<IGroupModifier>> getSplittableGroupModifiersByCompoundItemTemplate;
    private readonly Cache<ICompoundItemTemplate, IReadOnlyList<ISimpleModifier>> getSplittableSimpleModifiersByCompoundItemTemplate;
    private readonly Cache<Guid, IPaymentType> tryGetPaymentTypeByIdCache;
    private readonly Cache<Guid, ICity> tryGetCityByIdCache;
    private readonly Cache<Guid, IUser> tryGetUserById;
    private readonly Cache<Guid, IRegion> tryGetRegionById;
    private readonly Cache<Guid, ISurveyItem> tryGetSurveyItemById;
    private readonly Lazy<IPriceCategory> clientPriceCategory;
    private readonly Lazy<IRestaurantSection> deliverySection;
    private readonly Lazy<IReadOnlyList<IPaymentType>> paymentTypes;

    /// <summary>
    /// Null means not fetched yet. Once set, it is kept for the life of this instance with no
    /// locking, and both IsSelfServiceAllowed and IsCourierServiceAllowed read it.
    /// </summary>
    private DeliverySettingsServiceType? deliverySettingsServiceType;
    /// <summary>
    /// Null until GetCanDeleteOrdersWithoutCafeSession first reads it from the host restaurant.
    /// </summary>
    private CanDeleteOrdersOutOfCafeSession? canDeleteOrdersOutOfCafeSession;

    /// <summary>
    /// Only builds the caches and Lazy wrappers; no call reaches operationService until a lookup
    /// method or property is first used.
    /// </summary>
    public CachingOperationServiceProxy(IOperationService operationService)
    {
      this.operationService = operationService;

      isActiveForDeliveriesCache =
        new Cache<IDiscountType, bool>(ftd => ftd.IsActiveForDeliveries().Value);
      tryGetDiscountTypeByIdCache =
        new Cache<Guid, IDiscountType>(id => operationService.TryGetDiscountTypeById(id));
      tryGetDiscountCardByIdCache =
        new Cache<Guid, IDiscountCard>(id => operationService.TryGetDiscountCardById(id));
      tryGetProductByIdCache =
        new Cache<Guid, IProduct>(id => operationService.TryGetProductById(id));
      tryGetProductSizeByIdCache =
        new Cache<Guid, IProductSize>(id => operationService.TryGetProductSizeById(id));
      tryGetProductGroupByIdCache =
        new Cache<Guid, IProductGroup>(id => operationService.TryGetProductGroupById(id));
      tryGetDeliveryOrderByIdCache =
        new Cache<Guid, IDeliveryOrder>(id => operationService.TryGetDeliveryOrderById(id));
      {
        // Each modifier factory captures this local copy of the service and also this instance.
        // ClientPriceCategory is read inside the lambda each time it runs, not when the cache is
        // built.
        var localOperationService = operationService;
        getGroupModifiersByProductCache =
          new Cache<IProduct, IReadOnlyList<IGroupModifier>>(
            p => localOperationService.GetGroupModifiers(p, ClientPriceCategory));
      }
      {
        var localOperationService = operationService;
        getSimpleModifiersByProductCache =
          new Cache<IProduct, IReadOnlyList<ISimpleModifier>>(
            p => localOperationService.GetSimpleModifiers(p, ClientPriceCategory));
      }
      {
        var localOperationService = operationService;
        getCommonGroupModifiersByCompoundItemTemplateCache =
          new Cache<ICompoundItemTemplate, IReadOnlyList<IGroupModifier>>(
            t => localOperationService.GetCommonGroupModifiers(t, ClientPriceCategory));
      }
      {
        var localOperationService = operationService;
        getCommonSimpleModifiersByCompoundItemTemplate =
          new Cache<ICompoundItemTemplate, IReadOnlyList<ISimpleModifier>>(
            t => localOperationService.GetCommonSimpleModifiers(t, ClientPriceCategory));
      }
      {
        var localOperationService = operationService;
        getSplittableGroupModifiersByCompoundItemTemplate =
          new Cache<ICompoundItemTemplate, IReadOnlyList<IGroupModifier>>(
            t => localOperationService.GetSplittableGroupModifiers(t, ClientPriceCategory));
      }
      {
        var localOperationService = operationService;
        getSplittableSimpleModifiersByCompoundItemTemplate =
          new Cache<ICompoundItemTemplate, IReadOnlyList<ISimpleModifier>>(
            t => localOperationService.GetSplittableSimpleModifiers(t, ClientPriceCategory));
      }
      tryGetPaymentTypeByIdCache = new Cache<Guid, IPaymentType>(id => 
        operationService.TryGetPaymentTypeById(id));
      tryGetCityByIdCache = new Cache<Guid, ICity>(id =>
        operationService.TryGetCityById(id));
      tryGetUserById = new Cache<Guid, IUser>(id =>
        operationService.TryGetUserById(id));
      tryGetRegionById = new Cache<Guid, IRegion>(id =>
        operationService.TryGetRegionById(id));
      tryGetSurveyItemById = new Cache<Guid, ISurveyItem>(id =>
        operationService.TryGetSurveyItemById(id));
      // A default Lazy runs this factory once, on the first ClientPriceCategory read, in a
      // thread-safe way. If the factory throws, later reads rethrow the same exception.
      clientPriceCategory = new Lazy<IPriceCategory>(() =>
        operationService.GetHostTerminalsGroup().PriceCategory);
      deliverySection = new Lazy<IRestaurantSection>(() =>
        operationService.GetDeliverySection());
      tryGetRemovalTypeById =
        new Cache<Guid, IRemovalType>(id => operationService.TryGetRemovalTypeById(id));
      // These method groups bind to operationService directly and behave the same as the lambdas
      // above.
      getProductScaleSizes =
        new Cache<IProductScale, IReadOnlyList<IProductSize>>(operationService.GetProductScaleSizes);
      tryGetDisabledSizesByProduct =
        new Cache<IProduct, IReadOnlyList<IProductSize>>(operationService.TryGetDisabledSizesByProduct);
      tryGetIncludedInMenuSectionsByProduct =
        new Cache<IProduct, IReadOnlyList<IRestaurantSection>>(operationService.TryGetIncludedInMenuSectionsByProduct);
      paymentTypes = new Lazy<IReadOnlyList<IPaymentType>>(operationService.GetPaymentTypes);
    }

    public IDiscountType TryGetDiscountTypeById(Guid id)
    {
      return tryGetDiscountTypeByIdCache[id];
    }

    public IDiscountCard TryGetDiscountCardById(Guid id)
    {
      return tryGetDiscountCardByIdCache[id];
    }

    public bool IsActiveForDeliveries(IDiscountType frontDiscountType)
    {
      return isActiveForDeliveriesCache[frontDiscountType];
    }

    public IProductGroup TryGetProductGroupById(Guid productGroupId)
    {
      return tryGetProductGroupByIdCache[productGroupId];
    }

    public IProduct TryGetProductById(Guid productId)
    {
      return tryGetProductByIdCache[productId];
    }

    public IProductSize TryGetProductSizeById(Guid id)
    {
      return tryGetProductSizeByIdCache[id];
    }

    public IDeliveryOrder TryGetDeliveryOrderById(Guid orderId)
    {
      return tryGetDeliveryOrderByIdCache[orderId];
    }

    public IReadOnlyList<IGroupModifier> GetGroupModifiersByProduct(IProduct frontParentProduct)
    {
      return getGroupModifiersByProductCache[frontParentProduct];
    }

    public IReadOnlyList<IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplateCache(ICompoundItemTemplate template)
    {
      return getCommonGroupModifiersByCompoundItemTemplateCache[template];
    }

    public IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate template)
    {
      return getCommonSimpleModifiersByCompoundItemTemplate[template];
    }

    public IReadOnlyList<IGroupModifier> GetSplittableGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate template)
    {
      return getSplittableGroupModifiersByCompoundItemTemplate[template];
    }

    public IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate template)
    {
      return getSplittableSimpleModifiersByCompoundItemTemplate[template];
    }

    public IReadOnlyList<IOrderCookingItem> GetProductsByOrder(IDeliveryOrder order)
    {
      // Not cached: builds a new list from order.Items on each call. Cast throws
      // InvalidCastException if any item is not an IOrderCookingItem.
      return order.Items.Cast<IOrderCookingItem>().ToList();
    }

    public IReadOnlyList<ISimpleModifier> GetSimpleModifiersByProduct(IProduct frontModifierProduct)
    {
      return getSimpleModifiersByProductCache[frontModifierProduct];
    }

    public IPaymentType TryGetPaymentTypeById(Guid id)
    {
      return tryGetPaymentTypeByIdCache[id];
    }

    public ICity TryGetCityById(Guid id)
    {
      return tryGetCityByIdCache[id];
    }

    public IUser TryGetUserById(Guid id)
    {
      return tryGetUserById[id];
    }

    public IRegion TryGetRegionById(Guid id)
    {
      return tryGetRegionById[id];
    }

    public ISurveyItem TryGetSurveyItemById(Guid id)
    {
      return tryGetSurveyItemById[id];
    }

    /// <summary>
    /// Fetches the host service type on the first call to this method or IsCourierServiceAllowed,
    /// then reuses it.
    /// </summary>
    public bool IsSelfServiceAllowed()
    {
      if (deliverySettingsServiceType == null)
      {
        deliverySettingsServiceType = operationService.GetHostDeliverySettings().ServiceType;
      }
      // CourierOnly gives false; SelfServiceOnly and every other value give true.
      return deliverySettingsServiceType != DeliverySettingsServiceType.CourierOnly;
    }

    public bool IsCourierServiceAllowed()
    {
      if (deliverySettingsServiceType == null)
      {
        deliverySettingsServiceType = operationService.GetHostDeliverySettings().ServiceType;
      }
      // The mirror of IsSelfServiceAllowed: SelfServiceOnly gives false, while CourierOnly and any
      // other value give true.
      return deliverySettingsServiceType != DeliverySettingsServiceType.SelfServiceOnly;
    }

    /// <summary>
    /// The modifier cache factories read this as well as outside callers; the first read queries
    /// the host terminals group.
    /// </summary>
    public IPriceCategory ClientPriceCategory { get { return clientPriceCategory.Value;} }
    public IRestaurantSection DeliverySection { get { return deliverySection.Value; } }

    public bool IsMultiCashRegisterConfiguration { get; }

    public bool IsAllCafeSessionsOpen { get; }

    /// <summary>
    /// Not cached; each call passes all four arguments to the service, so a different pricing time
    /// can give a different price.
    /// </summary>
    public decimal GetPrice(IProduct product, IProductSize size, IPriceCategory priceCategory, DateTime pricingTime)
    {
      return operationService.GetPrice(product, size, priceCategory, pricingTime);
    }

    public CanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersWithoutCafeSession()
    {
      // Fetched from the host restaurant once; later calls return the stored value without calling
      // the service.
      if (canDeleteOrdersOutOfCafeSession == null)
      {
        canDeleteOrdersOutOfCafeSession = operationService.GetHostRestaurant().CanDeleteOrdersOutOfCafeSession;
      }
      return canDeleteOrdersOutOfCafeSession.Value;
    }

    private readonly Cache<Guid, IRemovalType> tryGetRemovalTypeById;

    public IRemovalType GetRemovalTypeById(Guid removalTypeId)
    {
      return tryGetRemovalTypeById[removalTypeId];
    }

    private readonly Cache<IProductScale, IReadOnlyList<IProductSize>> getProductScaleSizes;

    public IReadOnlyList<IProductSize> GetProductScaleSizes(IProductScale productScale)
    {
      // Rejects null before it can be used as a cache key; the two methods below follow the same
      // rule.
      if (productScale == null)
        throw new ArgumentNullException(nameof(productScale));

      return getProductScaleSizes[productScale];
    }

    private readonly Cache<IProduct, IReadOnlyList<IProductSize>> tryGetDisabledSizesByProduct;

    public IReadOnlyList<IProductSize> TryGetDisabledSizesByProduct(IProduct product)
    {
      if (product == null)
        throw new ArgumentNullException(nameof(product));

      return tryGetDisabledSizesByProduct[product];
    }

    private readonly Cache<IProduct, IReadOnlyList<IRestaurantSection>> tryGetIncludedInMenuSectionsByProduct;

    public IReadOnlyList<IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IProduct product)
    {
      if (product == null)
        throw new ArgumentNullException(nameof(product));

      return tryGetIncludedInMenuSectionsByProduct[product];
    }

    /// <summary>
    /// Backed by Lazy, so the service's GetPaymentTypes runs at most once per proxy instance.
    /// </summary>
    public IReadOnlyList<IPaymentType> GetPaymentTypes()
    {
      return paymentTypes.Value;
    }
  }
}
