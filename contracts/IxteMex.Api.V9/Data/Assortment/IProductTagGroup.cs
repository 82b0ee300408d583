using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductTagGroup
    {
        Guid Id { get; }
    }
}
