using System;

namespace IxteMex.Api.Data.Organization
{
    public interface IConception
    {
        Guid Id { get; }
    }
}
