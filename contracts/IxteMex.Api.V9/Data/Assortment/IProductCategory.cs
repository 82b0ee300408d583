using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductCategory
    {
        Guid Id { get; }
    }
}
