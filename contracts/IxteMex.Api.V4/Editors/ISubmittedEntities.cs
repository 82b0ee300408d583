using System;
using IxteMex.Api.V4.Data.Brd;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Editors.Stubs;

namespace IxteMex.Api.V4.Editors
{
    /// <summary>
    /// ISubmittedEntities of plug-in API V4 (implemented by SubmittedEntities).
    /// </summary>
    public interface ISubmittedEntities
    {
        int GetRevision<T>(Guid id) where T : IEntity;
        IOrderItemGuest Get(INewOrderItemGuestStub entityStub);
        IOrderItemProduct Get(INewOrderItemProductStub entityStub);
        IOrderItemModifier Get(INewOrderItemModifierStub entityStub);
        IOrder Get(INewOrderStub entityStub);
        Data.Orders.IDeliveryOrder Get(INewDeliveryOrderStub entityStub);
        Data.Brd.IDelivery Get(INewDeliveryStub entityStub);
        Data.Brd.IReserve Get(INewReserveStub entityStub);
        IStreet Get(INewStreetStub entityStub);
        IClient Get(INewClientStub entityStub);
        Data.Payments.IPaymentItem Get(INewPaymentItemStub entityStub);
    }
}
