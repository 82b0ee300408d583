using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api
{
    public interface IOperationService
    {
        bool ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers, KitchenOrderItemProcessingStatus newStatus);
        bool ClosePersonalSession(ICredentials credentials);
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
    }
}
