using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Editors
{
    public interface ISubmittedEntities
    {
        int GetRevision<T>(Guid id);
        IOrderGuestItem Get(INewOrderGuestItemStub entityStub);
    }
}
