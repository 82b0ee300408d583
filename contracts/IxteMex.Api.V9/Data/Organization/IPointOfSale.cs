using System;

namespace IxteMex.Api.Data.Organization
{
    public interface IPointOfSale
    {
        Guid Id { get; }
    }
}
