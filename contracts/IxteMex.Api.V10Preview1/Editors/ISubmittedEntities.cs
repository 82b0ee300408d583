using System;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Editors
{
    public interface ISubmittedEntities
    {
        int GetRevision<T>(Guid id) where T : IEntity;
        IOrderGuestItem Get(INewOrderGuestItemStub entityStub);
        IOrderCombo Get(INewOrderComboStub entityStub);
        IOrderRootItem Get(INewOrderRootItemStub entityStub);
        IOrderCookingItem Get(INewOrderCookingItemStub entityStub);
        IOrderProductItem Get(INewOrderProductItemStub entityStub);
        IOrderServiceItem Get(INewOrderServiceItemStub entityStub);
        IOrderServiceItemPeriod Get(INewOrderServiceItemPeriodStub entityStub);
        IOrderCompoundItem Get(INewOrderCompoundItemStub entityStub);
        IOrderCompoundItemComponent Get(INewOrderCompoundItemComponentStub entityStub);
        IOrderModifierItem Get(INewOrderModifierItemStub entityStub);
        IOrder Get(INewOrderStub entityStub);
        IDeliveryOrder Get(INewDeliveryOrderStub entityStub);
        IReserve Get(INewReserveStub entityStub);
        IStreet Get(INewStreetStub entityStub);
        IClient Get(INewClientStub entityStub);
        IPaymentItem Get(INewPaymentItemStub entityStub);
    }
}
