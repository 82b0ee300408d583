using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Brd
{
    public interface IMarketingSource : IEntity
    {
        String Name { get; }
        Guid Id { get; }
    }
}
