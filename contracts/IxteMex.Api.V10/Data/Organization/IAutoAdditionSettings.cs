using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Organization
{
    public interface IAutoAdditionSettings
    {
        IReadOnlyList<Guid> AutoAdditionProductIds { get; }
    }
}
