using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductScale
    {
        Guid Id { get; }
    }
}
