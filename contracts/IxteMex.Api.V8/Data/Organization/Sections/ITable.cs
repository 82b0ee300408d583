using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface ITable : IEntity
    {
        bool IsActive { get; }
        string Name { get; }
        int Number { get; }
        IRestaurantSection RestaurantSection { get; }
        int SeatingCapacity { get; }
        Guid Id { get; }
    }
}
