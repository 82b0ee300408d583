using System;

namespace IxteMex.Api.Data.Organization
{
    public interface ITerminal
    {
        Guid Id { get; }
    }
}
