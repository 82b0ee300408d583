using System;

namespace IxteMex.Api.Data.Orders
{
    public interface ICookingPlaceType
    {
        Guid Id { get; }
        string Name { get; }
    }
}
