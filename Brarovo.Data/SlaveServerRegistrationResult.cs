/*
 * Carries a registration status and message together with replication configs, a department,
 * corporated entities, a chain node, a replication result and a secret string. Only
 * ReplicationConfigs is created with the object and has no setter, so it is never null and is
 * filled in place. CorporatedEntities and ReplicationResult start null under both constructors and
 * are assigned only through setters. The one-argument constructor sets just the status and leaves
 * every other reference, apart from the list, null.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SlaveServerRegistrationResult")]
    public class SlaveServerRegistrationResult
    {
        private SlaveRegistrationStatus registrationStatus;
        private string message;
        /// <summary>
        /// Readonly, so callers add configs to this list rather than replacing it.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<ByValue<ReplicationConfig>> replicationConfigs = new List<ByValue<ReplicationConfig>>();
        private ByValue<DepartmentEntity> rmsDepartment;
        /// <summary>
        /// Unlike replicationConfigs, this list has no default value and has a setter, so it reads
        /// null until it is assigned and can be swapped for another list.
        /// </summary>
        private List<ByValue<CorporatedEntity>> corporatedEntities;
        private ByValue<ServerNode> chainNode;
        private ReplicationResult replicationResult;
        /// <summary>
        /// Set only by the five-argument constructor or the setter; nothing in the class checks or
        /// clears it.
        /// </summary>
        private string secret;

        protected SlaveServerRegistrationResult()
        {
        }

        /// <summary>
        /// Leaves CorporatedEntities and ReplicationResult null, because they have no constructor
        /// parameter.
        /// </summary>
        public SlaveServerRegistrationResult(SlaveRegistrationStatus registrationStatus, string message,
                                             ByValue<DepartmentEntity> rmsDepartment,
                                             ByValue<ServerNode> chainNode, string secret)
        {
            this.registrationStatus = registrationStatus;
            this.message = message;
            this.rmsDepartment = rmsDepartment;
            this.chainNode = chainNode;
            this.secret = secret;
        }

        public SlaveServerRegistrationResult(SlaveRegistrationStatus registrationStatus)
        {
            this.registrationStatus = registrationStatus;
        }

        public SlaveRegistrationStatus RegistrationStatus {
            get { return registrationStatus; }
            set { registrationStatus = value; }
        }
        public string Message {
            get { return message; }
            set { message = value; }
        }
        public List<ByValue<ReplicationConfig>> ReplicationConfigs {
            get { return replicationConfigs; }
        }

        public ByValue<DepartmentEntity> RmsDepartment
        {
            get { return rmsDepartment; }
            set { rmsDepartment = value; }
        }

        public List<ByValue<CorporatedEntity>> CorporatedEntities
        {
            get { return corporatedEntities; }
            set { corporatedEntities = value; }
        }

        public ByValue<ServerNode> ChainNode
        {
            get { return chainNode; }
            set { chainNode = value; }
        }

        public ReplicationResult ReplicationResult {
            get { return replicationResult; }
            set { replicationResult = value; }
        }

        public string Secret {
            get { return secret; }
            set { secret = value; }
        }
    }
}
