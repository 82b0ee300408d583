using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface ITable : IEntity
    {
        int Number { get; }
        string Name { get; }
        int SeatingCapacity { get; }
        bool IsActive { get; }
        IRestaurantSection RestaurantSection { get; }
    }
}
