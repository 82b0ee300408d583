using System;
using IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// IRestaurant of plug-in API V5 (implemented by Restaurant).
    /// </summary>
    public interface IRestaurant : IEntity
    {
        string CompanyName { get; }
        Guid DepartmentId { get; }
        ICurrencySettings Currency { get; }
        bool IsRoundingDownOrderSum { get; }
    }
}
