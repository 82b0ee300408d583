using System;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface IRestaurantSection
    {
        Guid Id { get; }
    }
}
