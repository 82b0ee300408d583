using System;

namespace IxteMex.Api.Data.Organization
{
    public interface IOrderType
    {
        Guid Id { get; }
        object OrderServiceType { get; }
        bool IsActive { get; }
        string Name { get; }
    }
}
