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
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10
{
    /// <summary>
    /// The operation service a plug-in gets: it wraps the host's internal operation service and
    /// forwards each contract member to the member of the same name there; disposing it disposes
    /// the wrapped service.
    /// </summary>
    internal sealed class OperationService : DisconnectableMarshalByRefObject, IOperationService
    {
        private readonly IOperationServiceInternal service;

        public OperationService(IOperationServiceInternal service)
        {
            this.service = service ?? throw new ArgumentNullException(nameof(service));
        }

        public override void Dispose()
        {
            (service as IDisposable)?.Dispose();
            base.Dispose();
        }

        void IOperationService.AddBraratroCardReferrerToOrder(IOrder order, Guid referrerId) => service.AddBraratroCardReferrerToOrder(order, referrerId);

        void IOperationService.AddErrorMessage(string message, string sender, TimeSpan? timeout) => service.AddErrorMessage(message, sender, timeout);

        void IOperationService.AddNotificationMessage(string message, string sender, TimeSpan? timeout) => service.AddNotificationMessage(message, sender, timeout);

        void IOperationService.AddWarningMessage(string message, string sender, TimeSpan? timeout) => service.AddWarningMessage(message, sender, timeout);

        IDeliveryTerminalWorkload IOperationService.CalculateDeliveryTerminalWorkload() => service.CalculateDeliveryTerminalWorkload();

        void IOperationService.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials) => service.CancelNewDelivery(delivery, cancelCause, cancelComment, credentials);

        void IOperationService.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks) => service.ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);

        IEditSession IOperationService.CreateEditSession() => service.CreateEditSession();

        bool IOperationService.IsActiveForDeliveries(IDiscountType discountType) => service.IsActiveForDeliveries(discountType);

        TResult IOperationService.ExecuteContinuousOperation<TResult>(Func<IOperationService, TResult> continuousOperation)
        {
            var result = default(TResult);
            using (var operation = new RemotableAction<IOperationService>(operationService => result = continuousOperation(operationService)))
                service.ExecuteContinuousOperation(operation);
            return result;
        }

        ChangedEntities<IDeliveryOrder> IOperationService.GetChangedDeliveryOrders(int revisionFrom) => service.GetChangedDeliveryOrders(revisionFrom);

        ICity IOperationService.GetCityById(Guid id) => service.GetCityById(id);

        IClient IOperationService.GetClientById(Guid id) => service.GetClientById(id);

        IReadOnlyList<IGroupModifier> IOperationService.GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) => service.GetCommonGroupModifiers(compoundItemTemplate, priceCategory);

        IReadOnlyList<ISimpleModifier> IOperationService.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) => service.GetCommonSimpleModifiers(compoundItemTemplate, priceCategory);

        ICredentials IOperationService.GetDefaultCredentials() => service.GetDefaultCredentials();

        IDeliveryCancelCause IOperationService.GetDeliveryCancelCauseById(Guid id) => service.GetDeliveryCancelCauseById(id);

        IReadOnlyList<IDeliveryOrder> IOperationService.GetDeliveryOrders(bool includeCourierInfo) => service.GetDeliveryOrders(includeCourierInfo);

        IRestaurantSection IOperationService.GetDeliverySection() => service.GetDeliverySection();

        IDiscountCard IOperationService.GetDiscountCardById(Guid id) => service.GetDiscountCardById(id);

        IDiscountType IOperationService.GetDiscountTypeById(Guid id) => service.GetDiscountTypeById(id);

        IFrontDeliverySettings IOperationService.GetFrontDeliverySettings() => service.GetFrontDeliverySettings();

        IReadOnlyList<IGroupModifier> IOperationService.GetGroupModifiers(IProduct product, IPriceCategory priceCategory) => service.GetGroupModifiers(product, priceCategory);

        Guid IOperationService.GetHostDatabaseId() => service.GetHostDatabaseId();

        IDeliverySettings IOperationService.GetHostDeliverySettings() => service.GetHostDeliverySettings();

        IRestaurant IOperationService.GetHostRestaurant() => service.GetHostRestaurant();

        IReadOnlyList<IPointOfSale> IOperationService.GetHostTerminalPointsOfSale() => service.GetHostTerminalPointsOfSale();

        IHostTerminalSettings IOperationService.GetHostTerminalSettings() => service.GetHostTerminalSettings();

        ITerminalsGroup IOperationService.GetHostTerminalsGroup() => service.GetHostTerminalsGroup();

        IMarketingSource IOperationService.GetMarketingSourceById(Guid id) => service.GetMarketingSourceById(id);

        IOrderType IOperationService.GetOrderTypeById(Guid id) => service.GetOrderTypeById(id);

        IPaymentType IOperationService.GetPaymentTypeById(Guid id) => service.GetPaymentTypeById(id);

        IReadOnlyList<IPaymentType> IOperationService.GetPaymentTypes() => service.GetPaymentTypes();

        decimal IOperationService.GetPrice(IProduct product, IProductSize productSize, IPriceCategory priceCategory, DateTime pricingTime) => service.GetPrice(product, productSize, priceCategory, pricingTime);

        IProduct IOperationService.GetProductById(Guid id) => service.GetProductById(id);

        IProductGroup IOperationService.GetProductGroupById(Guid id) => service.GetProductGroupById(id);

        IReadOnlyList<IProductSize> IOperationService.GetProductScaleSizes(IProductScale productScale) => service.GetProductScaleSizes(productScale);

        IProductSize IOperationService.GetProductSizeById(Guid id) => service.GetProductSizeById(id);

        IRemovalType IOperationService.GetRemovalTypeById(Guid id) => service.GetRemovalTypeById(id);

        IReadOnlyList<ISimpleModifier> IOperationService.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory) => service.GetSimpleModifiers(product, priceCategory);

        IReadOnlyList<IGroupModifier> IOperationService.GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) => service.GetSplittableGroupModifiers(compoundItemTemplate, priceCategory);

        IReadOnlyList<ISimpleModifier> IOperationService.GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory) => service.GetSplittableSimpleModifiers(compoundItemTemplate, priceCategory);

        Dictionary<ProductAndSize, (decimal amount, DateTime? documentAccountingDate)> IOperationService.GetStopListProductsRemainingAmounts() => service.GetStopListProductsRemainingAmounts();

        IUser IOperationService.GetUserById(Guid id) => service.GetUserById(id);

        bool IOperationService.IsDeliveryActive() => service.IsDeliveryActive();

        void IOperationService.ProcessPrepay(IOrder order, IPaymentItem paymentItem, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo, OrganizationDetailsInfo organizationDetailsInfo) => service.ProcessPrepay(order, paymentItem, credentials, chequeAdditionalInfo, organizationDetailsInfo);

        ISubmittedEntities IOperationService.SubmitChanges(IEditSession editSession, ICredentials credentials) => service.SubmitChanges(editSession, credentials);

        ICity IOperationService.TryGetCityById(Guid id) => service.TryGetCityById(id);

        IClient IOperationService.TryGetClientById(Guid id) => service.TryGetClientById(id);

        IDeliveryCancelCause IOperationService.TryGetDeliveryCancelCauseById(Guid id) => service.TryGetDeliveryCancelCauseById(id);

        IDeliveryOrder IOperationService.TryGetDeliveryOrderById(Guid id) => service.TryGetDeliveryOrderById(id);

        IReadOnlyList<IProductSize> IOperationService.TryGetDisabledSizesByProduct(IProduct product) => service.TryGetDisabledSizesByProduct(product);

        IDiscountCard IOperationService.TryGetDiscountCardById(Guid id) => service.TryGetDiscountCardById(id);

        IDiscountType IOperationService.TryGetDiscountTypeById(Guid id) => service.TryGetDiscountTypeById(id);

        IReadOnlyList<IRestaurantSection> IOperationService.TryGetIncludedInMenuSectionsByProduct(IProduct product) => service.TryGetIncludedInMenuSectionsByProduct(product);

        IMarketingSource IOperationService.TryGetMarketingSourceById(Guid id) => service.TryGetMarketingSourceById(id);

        IOrderType IOperationService.TryGetOrderTypeById(Guid id) => service.TryGetOrderTypeById(id);

        IPaymentType IOperationService.TryGetPaymentTypeById(Guid id) => service.TryGetPaymentTypeById(id);

        IProduct IOperationService.TryGetProductById(Guid id) => service.TryGetProductById(id);

        IProductGroup IOperationService.TryGetProductGroupById(Guid id) => service.TryGetProductGroupById(id);

        IProductSize IOperationService.TryGetProductSizeById(Guid id) => service.TryGetProductSizeById(id);

        IRegion IOperationService.TryGetRegionById(Guid id) => service.TryGetRegionById(id);

        IRemovalType IOperationService.TryGetRemovalTypeById(Guid id) => service.TryGetRemovalTypeById(id);

        IStreet IOperationService.TryGetStreetById(Guid id) => service.TryGetStreetById(id);

        ISurveyItem IOperationService.TryGetSurveyItemById(Guid id) => service.TryGetSurveyItemById(id);

        IUser IOperationService.TryGetUserById(Guid id) => service.TryGetUserById(id);

        IDisposable IOperationService.AddButtonToClosedOrderScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, IOrder, ICashRegisterInfo)> callback, string iconGeometry) => service.AddButtonToClosedOrderScreen(caption, callback, iconGeometry);

        (Guid ButtonId, IDisposable Disposable) IOperationService.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IViewManager ViewManager, (Guid ButtonId, string Caption, bool IsChecked, string IconGeometry) Parameters)> callback, string iconGeometry) => service.AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);

        (Guid ButtonId, IDisposable Disposable) IOperationService.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IDeliveryOrder Order, IOperationService OperationService, IViewManager ViewManager, (Guid ButtonId, string Caption, bool IsChecked, string IconGeometry) Parameters)> callback, string iconGeometry) => service.AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);

        IDisposable IOperationService.AddButtonToDocumentsScreen(string caption, RemotingHelpers.IRemotableAction<(IDocument, UI.IViewManager)> callback, string iconGeometry) => service.AddButtonToDocumentsScreen(caption, callback, iconGeometry);

        IDisposable IOperationService.AddButtonToOrderEditScreen(string caption, RemotingHelpers.IRemotableAction<(IOrder, IOperationService, UI.IViewManager)> callback, string iconGeometry) => service.AddButtonToOrderEditScreen(caption, callback, iconGeometry);

        IDisposable IOperationService.AddButtonToPastOrderScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, PastOrder, OrganizationDetailsInfo)> callback, string iconGeometry) => service.AddButtonToPastOrderScreen(caption, callback, iconGeometry);

        (Guid, IDisposable) IOperationService.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotingHelpers.IRemotableAction<(IOrder, IOperationService, UI.IViewManager, (Guid, string, bool, string))> callback, string iconGeometry) => service.AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);

        IDisposable IOperationService.AddButtonToPluginsMenu(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, IReceiptPrinter)> callback) => service.AddButtonToPluginsMenu(caption, callback);

        IDisposable IOperationService.AddButtonToProductsReturnScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, Guid, ICashRegisterInfo)> callback) => service.AddButtonToProductsReturnScreen(caption, callback);

        IDisposable IOperationService.AddButtonToWindowsServiceMenu(string caption, IRemotableAction<IViewManager> callback) => service.AddButtonToWindowsServiceMenu(caption, callback);

        void IOperationService.AddEgaisMarkStatusIntoQueue(IReadOnlyList<(string fsRarId, string exciseStamp, ExciseStatus exciseStatus, DateTime timestamp)> data) => service.AddEgaisMarkStatusIntoQueue(data);

        void IOperationService.AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials) => service.AddProductToStopList(product, productSize, credentials);

        IDisposable IOperationService.AddStatusBarInfo(String text, Boolean isError, Byte rank, Double widthRate) => service.AddStatusBarInfo(text, isError, rank, widthRate);

        void IOperationService.ChangeRideExternalCourier(Guid rideId, String courierName, String courierPhone, String courierComment, ICredentials credentials) => service.ChangeRideExternalCourier(rideId, courierName, courierPhone, courierComment, credentials);

        void IOperationService.ChangeRideExternalId(Guid rideId, String externalId) => service.ChangeRideExternalId(rideId, externalId);

        void IOperationService.ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo) => service.ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);

        void IOperationService.ChangeRideStatus(Guid rideId, RideStatus newStatus, String statusDetails, ICredentials credentials) => service.ChangeRideStatus(rideId, newStatus, statusDetails, credentials);

        bool IOperationService.CheckPermission(IUser user, string permissionCode, IRole role) => service.CheckPermission(user, permissionCode, role);

        bool IOperationService.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role) => service.CheckPermissions(user, permissionCodes, checkMode, role);

        void IOperationService.ClearStopList(ICredentials credentials) => service.ClearStopList(credentials);

        Guid IOperationService.CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials) => service.CreateKitchenOrder(kitchenOrder, credentials);

        void IOperationService.DeleteKitchenOrderItems(IKitchenOrder kitchenOrder) => service.DeleteKitchenOrderItems(kitchenOrder);

        void IOperationService.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId) => service.ExistsEgaisMarkInfo(exciseStamps, fsRarId);

        IUser IOperationService.GetCurrentUser() => service.GetCurrentUser();

        IReadOnlyCollection<(Guid productId, int capacity)> IOperationService.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId) => service.GetEgaisProductPackageVolumes(exciseStamp, fsRarId);

        IReadOnlyCollection<int> IOperationService.GetEgaisProductPackageVolumes(Guid productId) => service.GetEgaisProductPackageVolumes(productId);

        IProduct IOperationService.GetProductByBarcode(String barcode, Boolean includeDeleted) => service.GetProductByBarcode(barcode, includeDeleted);

        IReadOnlyList<IReserve> IOperationService.GetReserves() => service.GetReserves();

        string IOperationService.GetServerUrl() => service.GetServerUrl();

        IRole IOperationService.GetStrictAccordanceToScheduleUserRole(IUser user) => service.GetStrictAccordanceToScheduleUserRole(user);

        bool IOperationService.IsMainCashConnected() => service.IsMainCashConnected();

        bool IOperationService.IsMainCashPresent() => service.IsMainCashPresent();

        bool IOperationService.IsStopListProductSellingRestricted(IProduct product, IProductSize productSize) => service.IsStopListProductSellingRestricted(product, productSize);

        IDisposable IOperationService.RegisterAfterFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, Document>, Document> callback) => service.RegisterAfterFormatDocumentHandler(callback);

        IDisposable IOperationService.RegisterBeforeFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, Document>, Document> callback) => service.RegisterBeforeFormatDocumentHandler(callback);

        IDisposable IOperationService.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, Decimal> callback) => service.RegisterCustomRoundingHandler(callback);

        void IOperationService.RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials) => service.RemoveProductFromStopList(product, productSize, credentials);

        SmsSendingResultDto IOperationService.SendDeliverySms(String phone, String message, int orderNumber, IDeliveryOrder deliveryOrder) => service.SendDeliverySms(phone, message, orderNumber, deliveryOrder);

        void IOperationService.SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount, ICredentials credentials) => service.SetStopListProductRemainingAmount(product, productSize, amount, credentials);

        void IOperationService.TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback) => service.TryEditCurrentPaymentScreen(callback);

        void IOperationService.TryExecuteUiOperation(IRemotableAction<IViewManager> callback) => service.TryExecuteUiOperation(callback);

        byte[] IOperationService.TryGetProductGroupMenuImage(IProductGroup productGroup) => service.TryGetProductGroupMenuImage(productGroup);

        Ride IOperationService.TryGetRideByDeliveryOrderId(Guid orderId) => service.TryGetRideByDeliveryOrderId(orderId);

        void IOperationService.UpdateDeliveriesScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry) => service.UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

        void IOperationService.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry) => service.UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

        void IOperationService.UpdatePaymentScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry) => service.UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
    }
}
