using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Editors
{
    public interface ISubmittedEntities
    {
        int GetRevision<T>(Guid id) where T : IEntity;
        IPaymentItem Get(INewPaymentItemStub entityStub);
    }
}
