using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IOrderCookingItemComment
    {
        String Comment { get; }
        Boolean Deleted { get; }
    }
}
