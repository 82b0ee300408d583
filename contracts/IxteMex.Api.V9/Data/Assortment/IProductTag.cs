using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductTag
    {
        Guid Id { get; }
    }
}
