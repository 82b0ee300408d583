using System;

namespace IxteMex.Api.V5.Data.Orders
{
    /// <summary>
    /// ICookingPlaceType of plug-in API V5 (implemented by CookingPlaceType).
    /// </summary>
    public interface ICookingPlaceType
    {
        Guid Id { get; }
        string Name { get; }
    }
}
