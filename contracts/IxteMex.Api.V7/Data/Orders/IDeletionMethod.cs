using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IDeletionMethod
    {
        String Comment { get; }
        String Id { get; }
        IRemovalType RemovalType { get; }
    }
}
