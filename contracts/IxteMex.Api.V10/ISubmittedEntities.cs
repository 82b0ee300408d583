using System;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api
{
    public interface ISubmittedEntities
    {
        int GetRevision<T>(Guid id) where T : IEntity;
        IOrderGuestItem Get(INewOrderGuestItemStub entityStub);
    }
}
