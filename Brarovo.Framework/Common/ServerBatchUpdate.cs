using System;
using Brarovo.Framework.Data;

namespace Brarovo.Framework.Common
{
    /// <summary>A batch of entity changes kept to be sent to the server; its id tells the server a batch it has received already.</summary>
    [Serializable]
    public sealed class ServerBatchUpdate : DateOrderedEntity
    {
        private readonly EntitiesUpdate entitesUpdate = new EntitiesUpdate(null, -1, false);

        /// <summary>The changes; the batch brings no revision of its own.</summary>
        public EntitiesUpdate EntitesUpdate
        {
            get { return entitesUpdate; }
        }
    }
}
