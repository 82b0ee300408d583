using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentItem : IEntity, IPaymentItemStub
    {
        IPaymentType Type { get; }
    }
}
