using System;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProductGroup
    {
        Guid Id { get; }
    }
}
