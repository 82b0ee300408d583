using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using IxteMex.Api.Data.Combo;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Egais;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.PreliminaryOrders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.ProductStocks;
using IxteMex.Api.Data.Search;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Taxes;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Editors;
using IxteMex.Api.OperationContexts;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;

namespace IxteMex.Api
{
    /// <summary>
    /// The operations 011's delivery plug-in calls, with the internal interface's signatures but for
    /// the optional message timeout, the continuous operation's delegate and result, and the
    /// parameter name GetDeliveryOrders is called with.
    /// </summary>
    public partial interface IOperationService
    {
        void AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId);

        void AddErrorMessage(string message, string sender, TimeSpan? timeout = null);

        void AddNotificationMessage(string message, string sender, TimeSpan? timeout = null);

        void AddWarningMessage(string message, string sender, TimeSpan? timeout = null);

        IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload();

        void CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials);

        void ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks);

        IEditSession CreateEditSession();

        bool IsActiveForDeliveries(IDiscountType discountType);

        TResult ExecuteContinuousOperation<TResult>(Func<IOperationService, TResult> continuousOperation);

        ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders(int revisionFrom);

        ICity GetCityById(Guid id);

        IClient GetClientById(Guid id);

        IReadOnlyList<IGroupModifier> GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);

        IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);

        ICredentials GetDefaultCredentials();

        IDeliveryCancelCause GetDeliveryCancelCauseById(Guid id);

        IReadOnlyList<IDeliveryOrder> GetDeliveryOrders(bool includeCourierInfo);

        IRestaurantSection GetDeliverySection();

        IDiscountCard GetDiscountCardById(Guid id);

        IDiscountType GetDiscountTypeById(Guid id);

        IFrontDeliverySettings GetFrontDeliverySettings();

        IReadOnlyList<IGroupModifier> GetGroupModifiers(IProduct product, IPriceCategory priceCategory);

        Guid GetHostDatabaseId();

        IDeliverySettings GetHostDeliverySettings();

        IRestaurant GetHostRestaurant();

        IReadOnlyList<IPointOfSale> GetHostTerminalPointsOfSale();

        IHostTerminalSettings GetHostTerminalSettings();

        ITerminalsGroup GetHostTerminalsGroup();

        IMarketingSource GetMarketingSourceById(Guid id);

        IOrderType GetOrderTypeById(Guid id);

        IPaymentType GetPaymentTypeById(Guid id);

        IReadOnlyList<IPaymentType> GetPaymentTypes();

        decimal GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime);

        IProduct GetProductById(Guid id);

        IProductGroup GetProductGroupById(Guid id);

        IReadOnlyList<IProductSize> GetProductScaleSizes(IProductScale productScale);

        IProductSize GetProductSizeById(Guid id);

        IRemovalType GetRemovalTypeById(Guid id);

        IReadOnlyList<ISimpleModifier> GetSimpleModifiers(IProduct product, IPriceCategory priceCategory);

        IReadOnlyList<IGroupModifier> GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);

        IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);

        Dictionary<ProductAndSize, (decimal amount, DateTime? documentAccountingDate)> GetStopListProductsRemainingAmounts();

        IUser GetUserById(Guid id);

        bool IsDeliveryActive();

        void ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo);

        ISubmittedEntities SubmitChanges(IEditSession editSession, ICredentials credentials);

        ICity TryGetCityById(Guid id);

        IClient TryGetClientById(Guid id);

        IDeliveryCancelCause TryGetDeliveryCancelCauseById(Guid id);

        IDeliveryOrder TryGetDeliveryOrderById(Guid id);

        IReadOnlyList<IProductSize> TryGetDisabledSizesByProduct(IProduct product);

        IDiscountCard TryGetDiscountCardById(Guid id);

        IDiscountType TryGetDiscountTypeById(Guid id);

        IReadOnlyList<IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IProduct product);

        IMarketingSource TryGetMarketingSourceById(Guid id);

        IOrderType TryGetOrderTypeById(Guid id);

        IPaymentType TryGetPaymentTypeById(Guid id);

        IProduct TryGetProductById(Guid id);

        IProductGroup TryGetProductGroupById(Guid id);

        IProductSize TryGetProductSizeById(Guid id);

        IRegion TryGetRegionById(Guid id);

        IRemovalType TryGetRemovalTypeById(Guid id);

        IStreet TryGetStreetById(Guid id);

        ISurveyItem TryGetSurveyItemById(Guid id);

        IUser TryGetUserById(Guid id);
    }
}
