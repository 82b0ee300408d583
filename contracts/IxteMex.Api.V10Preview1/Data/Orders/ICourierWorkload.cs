using System;
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.Data.Orders
{
    public interface ICourierWorkload
    {
        IUser Courier { get; }
        Int32 DeliveriesCount { get; }
    }
}
