using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }
    }
}
