using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCompoundItemComponent
    {
        void SetDiscounts(object arg0);
        Guid Id { get; }
    }
}
