using System;
using IxteMex.Api.V5.Data.Brd;
using IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMex.Api.V5.Editors.Stubs;

namespace IxteMex.Api.V5.Editors
{
    /// <summary>
    /// ISubmittedEntities of plug-in API V5 (implemented by SubmittedEntities).
    /// </summary>
    public interface ISubmittedEntities
    {
        int GetRevision<T>(Guid id) where T : IEntity;
        IOrderGuestItem Get(INewOrderGuestItemStub entityStub);
        IOrderCombo Get(INewOrderComboStub entityStub);
        IOrderRootItem Get(INewOrderRootItemStub entityStub);
        IOrderCookingItem Get(INewOrderCookingItemStub entityStub);
        IOrderProductItem Get(INewOrderProductItemStub entityStub);
        IOrderServiceItem Get(INewOrderServiceItemStub entityStub);
        IOrderCompoundItem Get(INewOrderCompoundItemStub entityStub);
        IOrderCompoundItemComponent Get(INewOrderCompoundItemComponentStub entityStub);
        IOrderModifierItem Get(INewOrderModifierItemStub entityStub);
        IOrder Get(INewOrderStub entityStub);
        IDeliveryOrder Get(INewDeliveryOrderStub entityStub);
        IReserve Get(INewReserveStub entityStub);
        IStreet Get(INewStreetStub entityStub);
        IClient Get(INewClientStub entityStub);
        IxteMex.Api.V5.Data.Payments.IPaymentItem Get(INewPaymentItemStub entityStub);
    }
}
