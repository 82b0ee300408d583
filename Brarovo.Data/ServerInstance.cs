/*
 * Persists a server's registration flag, its current ServerNode, an optional chain node and two
 * maps from departments to nodes. Both dictionaries are readonly and created with the object, so
 * they are never null and are changed in place. DepartmentToNode and DepartmentToNodeLast are
 * independent, and nothing here copies one into the other. Only CurrentNode guards against null on
 * assignment.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [RootEntity]
    [DataClass("ServerInstance")]
    public class ServerInstance : PersistedEntity
    {
        private bool registered;

        [NotNullField] private ServerNode currentNode;

        private ServerNode chainNode;

        [NotNullField] [HasDefaultValue]
        private readonly Dictionary<DepartmentEntity, ServerNode> departmentToNode = new Dictionary<DepartmentEntity, ServerNode>();

        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<DepartmentEntity, ServerNode> departmentToNodeLast = new Dictionary<DepartmentEntity, ServerNode>();

        protected ServerInstance()
        {
        }

        /// <summary>
        /// Neither public constructor checks currentNode for null, unlike the CurrentNode setter.
        /// </summary>
        public ServerInstance(Guid id, bool registered, ServerNode currentNode) : base(id)
        {
            this.registered = registered;
            this.currentNode = currentNode;
        }

        /// <summary>
        /// Leaves registered false and chainNode null.
        /// </summary>
        public ServerInstance(Guid id, ServerNode currentNode) : base(id)
        {
            this.currentNode = currentNode;
        }

        public bool Registered {
            get { return registered; }
            set { registered = value; }
        }

        public ServerNode CurrentNode {
            get { return currentNode; }
            set {
                if (value == null) {
                    throw new ArgumentNullException(nameof(value), "Unable to assign null to property marked as NotNull");
                }
                currentNode = value;
            }
        }

        public ServerNode ChainNode
        {
            get { return chainNode; }
            set { chainNode = value;}
        }

        public Dictionary<DepartmentEntity, ServerNode> DepartmentToNode => departmentToNode;

        public Dictionary<DepartmentEntity, ServerNode> DepartmentToNodeLast => departmentToNodeLast;
    }
}
