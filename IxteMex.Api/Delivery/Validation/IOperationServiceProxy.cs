using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.Delivery.Validation
{
    /// <summary>
    /// The host lookups a delivery order's validators make.
    /// </summary>
    internal interface IOperationServiceProxy
    {
        IDiscountType TryGetDiscountTypeById(Guid id);

        IDiscountCard TryGetDiscountCardById(Guid id);

        bool IsActiveForDeliveries(IDiscountType frontDiscountType);

        IProductGroup TryGetProductGroupById(Guid productGroupId);

        IProduct TryGetProductById(Guid productId);

        IProductSize TryGetProductSizeById(Guid id);

        IDeliveryOrder TryGetDeliveryOrderById(Guid orderId);

        IReadOnlyList<IGroupModifier> GetGroupModifiersByProduct(IProduct frontParentProduct);

        IReadOnlyList<IGroupModifier> GetCommonGroupModifiersByCompoundItemTemplateCache(ICompoundItemTemplate template);

        IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate template);

        IReadOnlyList<IGroupModifier> GetSplittableGroupModifiersByCompoundItemTemplate(ICompoundItemTemplate template);

        IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiersByCompoundItemTemplate(ICompoundItemTemplate template);

        IReadOnlyList<IOrderCookingItem> GetProductsByOrder(IDeliveryOrder order);

        IReadOnlyList<ISimpleModifier> GetSimpleModifiersByProduct(IProduct frontModifierProduct);

        IPaymentType TryGetPaymentTypeById(Guid id);

        ICity TryGetCityById(Guid id);

        IUser TryGetUserById(Guid id);

        IRegion TryGetRegionById(Guid id);

        ISurveyItem TryGetSurveyItemById(Guid id);

        bool IsSelfServiceAllowed();

        bool IsCourierServiceAllowed();

        IPriceCategory ClientPriceCategory { get; }

        IRestaurantSection DeliverySection { get; }

        bool IsMultiCashRegisterConfiguration { get; }

        bool IsAllCafeSessionsOpen { get; }

        decimal GetPrice(IProduct product, IProductSize size, IPriceCategory priceCategory, DateTime pricingTime);

        CanDeleteOrdersOutOfCafeSession GetCanDeleteOrdersWithoutCafeSession();

        IRemovalType GetRemovalTypeById(Guid removalTypeId);

        IReadOnlyList<IProductSize> GetProductScaleSizes(IProductScale productScale);

        IReadOnlyList<IProductSize> TryGetDisabledSizesByProduct(IProduct product);

        IReadOnlyList<IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IProduct product);

        IReadOnlyList<IPaymentType> GetPaymentTypes();
    }
}
