using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductSize
    {
        Guid Id { get; }
    }
}
