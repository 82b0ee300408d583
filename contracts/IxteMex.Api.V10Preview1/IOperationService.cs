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
    /// The operations a plug-in calls. The host serves them through <c>IOperationServiceInternal</c>
    /// of the same names; the implementation names these members in its metrics and messages.
    /// </summary>
    public partial interface IOperationService
    {
        IDisposable AddButtonToClosedOrderScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, IOrder, ICashRegisterInfo)> callback, string iconGeometry);
        (Guid ButtonId, IDisposable Disposable) AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IViewManager ViewManager, (Guid ButtonId, string Caption, bool IsChecked, string IconGeometry) Parameters)> callback, string iconGeometry);
        (Guid ButtonId, IDisposable Disposable) AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IDeliveryOrder Order, IOperationService OperationService, IViewManager ViewManager, (Guid ButtonId, string Caption, bool IsChecked, string IconGeometry) Parameters)> callback, string iconGeometry);
        IDisposable AddButtonToDocumentsScreen(string caption, RemotingHelpers.IRemotableAction<(IDocument, UI.IViewManager)> callback, string iconGeometry);
        IDisposable AddButtonToOrderEditScreen(string caption, RemotingHelpers.IRemotableAction<(IOrder, IOperationService, UI.IViewManager)> callback, string iconGeometry);
        IDisposable AddButtonToPastOrderScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, PastOrder, OrganizationDetailsInfo)> callback, string iconGeometry);
        (Guid, IDisposable) AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotingHelpers.IRemotableAction<(IOrder, IOperationService, UI.IViewManager, (Guid, string, bool, string))> callback, string iconGeometry);
        IDisposable AddButtonToPluginsMenu(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, IReceiptPrinter)> callback);
        IDisposable AddButtonToProductsReturnScreen(string caption, RemotingHelpers.IRemotableAction<(UI.IViewManager, Guid, ICashRegisterInfo)> callback);
        IDisposable AddButtonToWindowsServiceMenu(string caption, IRemotableAction<IViewManager> callback);
        void AddEgaisMarkStatusIntoQueue(IReadOnlyList<(string fsRarId, string exciseStamp, ExciseStatus exciseStatus, DateTime timestamp)> data);
        void AddProductToStopList(IProduct product, IProductSize productSize, ICredentials credentials);
        IDisposable AddStatusBarInfo(String text, Boolean isError, Byte rank, Double widthRate);
        void ChangeRideExternalCourier(Guid rideId, String courierName, String courierPhone, String courierComment, ICredentials credentials);
        void ChangeRideExternalId(Guid rideId, String externalId);
        void ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo);
        void ChangeRideStatus(Guid rideId, RideStatus newStatus, String statusDetails, ICredentials credentials);
        bool CheckPermission(IUser user, string permissionCode, IRole role);
        bool CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role);
        void ClearStopList(ICredentials credentials);
        Guid CreateKitchenOrder(KitchenOrderDto kitchenOrder, ICredentials credentials);
        void DeleteKitchenOrderItems(IKitchenOrder kitchenOrder);
        void ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId);
        IUser GetCurrentUser();
        IReadOnlyCollection<(Guid productId, int capacity)> GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId);
        IReadOnlyCollection<int> GetEgaisProductPackageVolumes(Guid productId);
        IProduct GetProductByBarcode(String barcode, Boolean includeDeleted);
        IReadOnlyList<IReserve> GetReserves();
        string GetServerUrl();
        IRole GetStrictAccordanceToScheduleUserRole(IUser user);
        bool IsMainCashConnected();
        bool IsMainCashPresent();
        bool IsStopListProductSellingRestricted(IProduct product, IProductSize productSize);
        IDisposable RegisterAfterFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, Document>, Document> callback);
        IDisposable RegisterBeforeFormatDocumentHandler(IRemotableFunc<ValueTuple<Guid, Document>, Document> callback);
        IDisposable RegisterCustomRoundingHandler(IRemotableFunc<IOrder, Decimal> callback);
        void RemoveProductFromStopList(IProduct product, IProductSize productSize, ICredentials credentials);
        SmsSendingResultDto SendDeliverySms(String phone, String message, int orderNumber, IDeliveryOrder deliveryOrder);
        void SetStopListProductRemainingAmount(IProduct product, IProductSize productSize, decimal amount, ICredentials credentials);
        void TryEditCurrentPaymentScreen(IRemotableFunc<(IOrder, IPaymentScreenUpdatedContext, IOperationService, IViewManager), IReadOnlyCollection<(Guid, decimal)>> callback);
        void TryExecuteUiOperation(IRemotableAction<IViewManager> callback);
        byte[] TryGetProductGroupMenuImage(IProductGroup productGroup);
        Ride TryGetRideByDeliveryOrderId(Guid orderId);
        void UpdateDeliveriesScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry);
        void UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry);
        void UpdatePaymentScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry);
    }
}
