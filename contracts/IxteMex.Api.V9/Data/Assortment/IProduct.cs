using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Assortment
{
    public interface IProduct : IEntity
    {
        ICookingPlaceType CookingPlaceType { get; }
        ProductType Type { get; }
        string FastCode { get; }
        string Name { get; }
    }
}
