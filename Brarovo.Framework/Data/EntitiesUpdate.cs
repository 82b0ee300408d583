using System.Collections.Generic;

namespace Brarovo.Framework.Data
{
    /// <summary>
    /// A batch of changed entities exchanged with the head office, up to <see cref="Revision"/>.
    /// </summary>
    [DataClass("EntitiesUpdate")]
    public sealed class EntitiesUpdate
    {
        [NotNullField]
        private readonly List<EntitiesUpdateItem> items;
        private int revision;
        private bool fullUpdate;

        /// <summary>For the deserializer only.</summary>
        private EntitiesUpdate()
            : this(null, 0, false)
        {
        }

        /// <param name="items">The entities; null starts an empty batch.</param>
        /// <param name="revision">The revision the batch brings the receiver to; -1 when it has none.</param>
        /// <param name="fullUpdate">True when the batch replaces all entities rather than adding changes.</param>
        public EntitiesUpdate(List<EntitiesUpdateItem> items, int revision, bool fullUpdate)
        {
            this.items = items ?? new List<EntitiesUpdateItem>();
            this.revision = revision;
            this.fullUpdate = fullUpdate;
        }

        public List<EntitiesUpdateItem> Items
        {
            get { return items; }
        }

        public int Revision
        {
            get { return revision; }
        }

        public bool FullUpdate
        {
            get { return fullUpdate; }
        }
    }
}
