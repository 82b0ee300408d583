using System;
using IxteMex.Api.V4.Data.Common;

namespace IxteMex.Api.V4.Data.Organization
{
    /// <summary>
    /// Restaurant as plug-in API V4 shows it.
    /// </summary>
    public interface IRestaurant : IEntity
    {
        string CompanyName { get; }
        Guid DepartmentId { get; }
        ICurrencySettings Currency { get; }
    }
}
