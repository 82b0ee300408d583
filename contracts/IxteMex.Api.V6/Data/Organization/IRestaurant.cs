using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// IRestaurant of plug-in API V6 (implemented by Restaurant).
    /// </summary>
    public interface IRestaurant : IEntity
    {
        string CompanyName { get; }
        Guid DepartmentId { get; }
        ICurrencySettings Currency { get; }
        bool IsRoundingDownOrderSum { get; }
        OrderTypeFillRequirements OrderTypeFillRequirements { get; }
        CanDeleteOrdersOutOfCafeSession CanDeleteOrdersOutOfCafeSession { get; }
        bool IsRoundingPricePerUnit { get; }
    }
}
