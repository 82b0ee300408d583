/*
 * Holds a node's local integer id, optional creation time and installation id against a Guid. It
 * derives from CachedEntity, whereas the other entities in these files derive from
 * PersistedEntity.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ServerNodeInfo")]
    public class ServerNodeInfo : CachedEntity
    {
        private int localId;

        private DateTime? created;

        /// <summary>
        /// This is a string, whereas ServerNode.InstallationId is a Guid, so comparing the two
        /// needs a conversion.
        /// </summary>
        private string installationId;

        protected ServerNodeInfo()
        {
        }

        public ServerNodeInfo(Guid id, int localId, DateTime? created, string installationId) : base(id)
        {
            this.localId = localId;
            this.created = created;
            this.installationId = installationId;
        }

        public ServerNodeInfo(Guid id) : base(id)
        {
        }

        public int LocalId {
            get { return localId; }
            set { localId = value; }
        }

        public DateTime? Created {
            get { return created; }
            set { created = value; }
        }

        public string InstallationId {
            get { return installationId; }
            set { installationId = value; }
        }
    }
}
