/*
 * Persists the identifying and descriptive fields of one server node: a department, an
 * installation Guid, two flags, a host, a version and a list of strings. None of the setters
 * validate input. The two-argument constructor leaves the department, host and version null and
 * both flags false. ModelChangeSet is never created with the object, so it stays null until
 * assigned and can be replaced as a whole.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("ServerNode")]
    public class ServerNode : PersistedEntity
    {
        private DepartmentEntity rmsDepartment;
        private Guid installationId;
        private bool chain;
        private bool isPushReplicationBrokerNode;
        private string host;
        private string version;
        /// <summary>
        /// Has no default list, so any code that reads ModelChangeSet must handle null until a list
        /// is assigned.
        /// </summary>
        private List<string> modelChangeSet;

        protected ServerNode()
        {
        }

        /// <summary>
        /// Takes every field except ModelChangeSet, which stays null after this constructor.
        /// </summary>
        public ServerNode(Guid id, DepartmentEntity rmsDepartment, Guid installationId, bool chain, bool isPushReplicationBrokerNode, string host, string version)
            : base(id)
        {
            this.rmsDepartment = rmsDepartment;
            this.installationId = installationId;
            this.chain = chain;
            this.isPushReplicationBrokerNode = isPushReplicationBrokerNode;
            this.host = host;
            this.version = version;
        }

        /// <summary>
        /// Sets only the id and the installation Guid; every other field keeps its default value.
        /// </summary>
        public ServerNode(Guid id, Guid installationId) : base(id)
        {
            this.installationId = installationId;
        }

        public DepartmentEntity RmsDepartment {
            get { return rmsDepartment; }
            set { rmsDepartment = value; }
        }

        public Guid InstallationId {
            get { return installationId; }
            set { installationId = value; }
        }

        public bool Chain {
            get { return chain; }
            set { chain = value; }
        }

        public bool IsPushReplicationBrokerNode
        {
            get { return isPushReplicationBrokerNode; }
            set { isPushReplicationBrokerNode = value; }
        }

        public string Host {
            get { return host; }
            set { host = value; }
        }

        public string Version {
            get { return version; }
            set { version = value; }
        }

        public List<string> ModelChangeSet {
            get { return modelChangeSet; }
            set { modelChangeSet = value; }
        }
    }
}
