using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.RemotingHelpers;

namespace IxteMex.Api
{
    public interface IOperationService
    {
        bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus);
        bool ClosePersonalSession(ICredentials credentials);
        IOrder CreateDeliveryOrder();
        IOrder CreateFastPaymentOrder(Guid sectionId);
        IOrder CreateOrder(Guid sectionId);
        IOrder CreatePrintFreeOrder(Guid sectionId);
        IReadOnlyList<IxteMex.Api.Data.Orders.IAllergenGroup> GetAllergenGroupsByOrderRootItem(IOrderRootItem orderRootItem);
        IReadOnlyList<IxteMex.Api.Data.Orders.IAllergenGroup> GetAllergenGroupsByProductIds(Guid[] productIds);
        byte[] GetOrganizationFingerprint();
        IPastOrder GetPastOrder(Guid orderId, int orderNumber);
        string GetPaymentSystemName(IxteMex.Api.Data.Payments.IPaymentType paymentType);
        IReadOnlyList<IxteMex.Api.Data.Organization.IPointOfSale> GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup);
        IReadOnlyList<IxteMex.Api.Data.Security.IRole> GetUserRoles(IxteMex.Api.Data.Security.IUser user);
        bool OpenPersonalSession(ICredentials credentials, IxteMex.Api.Data.Security.IRole role);
        void SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber);
        void StartService(ICredentials credentials, IOrder order, IOrderServiceItem service);
        void StopService(ICredentials credentials, IOrder order, IOrderServiceItem service);
        ICafeSession TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister);
        IHostTerminal TryGetLastChangedOrderTerminal(IOrder order);
        void ExecuteContinuousOperation(RemotableAction<IOperationService> continuousOperation);
        IReadOnlyList<IProduct> GetActiveProducts();
        IReadOnlyList<IRemovalType> GetActiveRemovalTypes();
        IReadOnlyList<IProduct> GetAllProducts();
        IReadOnlyList<IGroupModifier> GetCommonGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);
        IReadOnlyList<ISimpleModifier> GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);
        IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IOrder order);
        IReadOnlyList<IGroupModifier> GetGroupModifiers(IProduct product, IPriceCategory priceCategory);
        HierarchicalMenu GetHierarchicalMenu();
        IReadOnlyList<IQuickMenuPage> GetQuickMenu(IRestaurantSection restaurantSection, DayOfWeek dayOfWeek);
        IReadOnlyList<ISimpleModifier> GetSimpleModifiers(IProduct product, IPriceCategory priceCategory);
        IReadOnlyList<IGroupModifier> GetSplittableGroupModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);
        IReadOnlyList<ISimpleModifier> GetSplittableSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory);
        byte[] TryGetProductMenuImage(IxteMex.Api.Data.Assortment.IProduct product);
    }
}
