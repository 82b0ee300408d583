using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Data
{
    /// <summary>An <see cref="EntitiesUpdate"/> read into entities.</summary>
    public sealed class ParsedEntitiesUpdate
    {
        /// <param name="entities">The entities the update brings, deleted ones included.</param>
        /// <param name="revision">The revision the update brings the receiver to.</param>
        /// <param name="fullUpdate">True when the entities replace all the entities held.</param>
        public ParsedEntitiesUpdate(IReadOnlyList<IRootEntity> entities, int revision, bool fullUpdate)
        {
            Entities = entities ?? throw new ArgumentNullException(nameof(entities));
            Revision = revision;
            FullUpdate = fullUpdate;
        }

        public IReadOnlyList<IRootEntity> Entities { get; }

        public int Revision { get; }

        public bool FullUpdate { get; }
    }
}
