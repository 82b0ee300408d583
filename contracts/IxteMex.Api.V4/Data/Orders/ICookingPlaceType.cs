using System;

namespace IxteMex.Api.V4.Data.Orders
{
    /// <summary>
    /// ICookingPlaceType of plug-in API V4 (implemented by CookingPlaceType).
    /// </summary>
    public interface ICookingPlaceType
    {
        Guid Id { get; }
        string Name { get; }
    }
}
