using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductItemCategory
    {
        Guid Id { get; }
    }
}
