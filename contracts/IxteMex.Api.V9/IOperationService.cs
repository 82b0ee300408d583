using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Device.Results;
using IxteMex.Api.Data.Device.Settings;
using IxteMex.Api.Data.Device.Tasks;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Data.Users;

namespace IxteMex.Api
{
    public interface IOperationService
    {
        ICredentials GetDefaultCredentials();
        ICredentials AuthenticateByPin(string pin);
        ICredentials AuthenticateByUser(IUser user, Guid clientId);
        IUser GetUser(ICredentials credentials);
        IReadOnlyList<IUser> GetUsers(bool fromAllDepartments);
        UserFullName GetUserFullName(IUser user);
        IReadOnlyList<IOrder> GetOrders(bool includeDeleted, bool excludeDeliveryOrders);
        IReadOnlyList<IDeliveryOrder> GetDeliveryOrders(bool includeDeleted);
        IReadOnlyList<IReserve> GetReserves();
        OrganizationDetailsInfo GetOrganizationDetailsById(Guid eInvoiceOrganizationId);
        ChangedEntities<IOrder> GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders);
        ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders(int revisionFrom);
        ChangedEntities<IKitchenOrder> GetChangedKitchenOrders(int revisionFrom);
        ChangedEntities<IReserve> GetChangedReserves(int revisionFrom);
        ChangedStopListItemsDto GetChangedStopListItems(int revisionFrom);
        bool IsActiveForDeliveries(IDiscountType discountType);
        IDeliveryTerminalWorkload CalculateDeliveryTerminalWorkload();
        IRestaurantSection GetDeliverySection();
        bool IsDeliveryActive();
        bool IsOrderHasVatInvoice(Guid orderId);
        bool IsDeliveryConfirmationActive();
        string TryGetCustomData(string key);
        void ClearCustomData();
        IDictionary<string, string> GetAllCustomData();
        IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections();
        Dictionary<IAdditionalCurrency, decimal> GetCurrencyRates(DateTime? date);
        Dictionary<IAdditionalCurrency, decimal> GetCurrencyRatesForOrder(IOrder order);
        PostResult OpenCashRegisterSession(ICashRegisterInfo cashRegister, ICredentials credentials);
        PostResult DoZReport(ICashRegisterInfo cashRegister, bool printCashRegisterTape, ICredentials credentials);
        void CashRegisterOpenDrawer(ICashRegisterInfo cashRegister, bool ignoreSuspending, ICredentials credentials);
        bool CashRegisterDrawerIsOpened(ICashRegisterInfo cashRegister, ICredentials credentials);
        PostResult GetCashRegisterData(ICashRegisterInfo cashRegister, ICredentials credentials);
        CashRegisterStatus GetCashRegisterStatus(ICashRegisterInfo cashRegister, IReadOnlyList<CashRegisterStatusField> statusFields, ICredentials credentials);
        QueryInfoResult GetQueryInfo(ICashRegisterInfo cashRegister, ICredentials credentials);
        DirectIoResult CashRegisterDirectIO(ICashRegisterInfo cashRegister, DirectIoTask task, ICredentials credentials);
        AutosearchDeviceSettingsResult AutosearchSettings(ICashRegisterInfo cashRegister, ICredentials credentials);
        FiscalTagsResult GetDocumentFiscalTags(ICashRegisterInfo cashRegister, GetFiscalTagsTask task, ICredentials credentials);
        ConfigureDeviceSettingsResult ConfigureSettings(ICashRegisterInfo cashRegister, List<DeviceSetting> settings, ICredentials credentials);
        void CashRegisterStart(ICashRegisterInfo cashRegister, ICredentials credentials);
        void CashRegisterStop(ICashRegisterInfo cashRegister, ICredentials credentials);
        CheckFfd12MarkingResult CheckFfd12Marking(ICashRegisterInfo cashRegister, ChequeSale chequeSale, ICredentials credentials);
        IPointOfSale TryGetPointOfSaleByCookingPlaceType(ICookingPlaceType cookingPlaceType);
        void CancelNewDeliveryAndHideItemsFromOlap(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, ICredentials credentials);
        void CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials);
        PrinterDriverParameters GetPrinterDriverParameters(IPrintingDeviceInfo printer);
        bool IsConnectedToMainTerminal();
        void ComplexAddOrUpdateKitchenOrderAndItemsExternalData(IKitchenOrder order, IDictionary<string, ExternalDataItem> orderExternalData, IDictionary<IKitchenOrderCookingItem, IDictionary<string, ExternalDataItem>> itemsExternalData);
        void ComplexDeleteKitchenOrderAndItemsExternalData(IKitchenOrder order, HashSet<string> orderExternalDataKeys, IDictionary<IKitchenOrderCookingItem, HashSet<string>> itemsExternalDataKeys);
        void PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials);
        Document GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo);
        void ResetOrderCounter();
        void ChangeGroupMainTerminal(ITerminal newTerminal, ICredentials credentials);
        void AddOrUpdateCustomData(string key, string value);
        bool TryRemoveCustomData(string key);
    }
}
