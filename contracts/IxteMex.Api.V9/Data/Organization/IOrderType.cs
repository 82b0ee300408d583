using System;

namespace IxteMex.Api.Data.Organization
{
    public interface IOrderType
    {
        Guid Id { get; }
        bool IsActive { get; }
        string Name { get; }
    }
}
