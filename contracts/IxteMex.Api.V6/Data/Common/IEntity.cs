using System;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// An entity a plug-in sees, known by its id.
    /// </summary>
    public interface IEntity
    {
        Guid Id { get; }
    }
}
