using System;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// An entity: an object identified by a Guid; its XML element carries the id in the "eid" attribute.
    /// </summary>
    public interface IEntity : IWithId<Guid>
    {
    }
}
