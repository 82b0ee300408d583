using System.Collections.Generic;

namespace IxteMex.Api.Data.Common
{
    public class ChangedEntities<T>
    {
        public ChangedEntities(IReadOnlyList<ChangedEntity<T>> entities, int revision)
        {
            Entities = entities;
            Revision = revision;
        }

        public IReadOnlyList<ChangedEntity<T>> Entities { get; }

        public int Revision { get; }
    }
}
