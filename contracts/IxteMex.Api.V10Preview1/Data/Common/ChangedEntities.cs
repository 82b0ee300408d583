using System;
using System.Collections.Generic;

namespace IxteMex.Api.Data.Common
{
    /// <summary>
    /// The entities changed since a revision, and the revision they bring the caller to.
    /// </summary>
    [Serializable]
    public sealed class ChangedEntities<T>
    {
        public ChangedEntities(IReadOnlyList<ChangedEntity<T>> entities, int revision)
        {
            Entities = entities ?? throw new ArgumentNullException(nameof(entities));
            Revision = revision;
        }

        public IReadOnlyList<ChangedEntity<T>> Entities { get; }

        public int Revision { get; }
    }
}
