using System;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// ICookingPlaceType of plug-in API V6 (implemented by CookingPlaceType).
    /// </summary>
    public interface ICookingPlaceType
    {
        Guid Id { get; }
        string Name { get; }
    }
}
