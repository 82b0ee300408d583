using System;

namespace IxteMex.Api.Data.Organization.Sections
{
    public interface ITable
    {
        Guid Id { get; }
    }
}
