using System;

namespace IxteMex.Api.Data.Brd
{
    public interface IMarketingSource
    {
        Guid Id { get; }
    }
}
