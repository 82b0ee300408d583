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
        IClient Get(INewClientStub entityStub);
        IDeliveryOrder Get(INewDeliveryOrderStub entityStub);
        IOrderCombo Get(INewOrderComboStub entityStub);
        IOrderCompoundItemComponent Get(INewOrderCompoundItemComponentStub entityStub);
        IOrderCompoundItem Get(INewOrderCompoundItemStub entityStub);
        IOrderCookingItem Get(INewOrderCookingItemStub entityStub);
        IOrderGuestItem Get(INewOrderGuestItemStub entityStub);
        IOrderModifierItem Get(INewOrderModifierItemStub entityStub);
        IOrderProductItem Get(INewOrderProductItemStub entityStub);
        IOrderRootItem Get(INewOrderRootItemStub entityStub);
        IOrderServiceItemPeriod Get(INewOrderServiceItemPeriodStub entityStub);
        IOrderServiceItem Get(INewOrderServiceItemStub entityStub);
        IOrder Get(INewOrderStub entityStub);
        IPaymentItem Get(INewPaymentItemStub entityStub);
        IReserve Get(INewReserveStub entityStub);
        IStreet Get(INewStreetStub entityStub);
        int GetRevision<T>(Guid id) where T : IEntity;
    }
}
