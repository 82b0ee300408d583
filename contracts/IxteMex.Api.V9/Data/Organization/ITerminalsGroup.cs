using System;

namespace IxteMex.Api.Data.Organization
{
    public interface ITerminalsGroup
    {
        Guid Id { get; }
    }
}
