using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProduct : IEntity
    {
        ProductType Type { get; }
    }
}
