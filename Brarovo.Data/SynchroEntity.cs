namespace Brarovo.Data
{
    /// <summary>
    /// Results of synchronization, possibly with shipping.
    /// </summary>
    [Brarovo.Framework.Data.RootEntityAttribute()]
    [Brarovo.Framework.Data.DataClassAttribute("SynchroEntity")]
    public class SynchroEntity : Brarovo.Framework.Data.PersistedEntity
    {
        /// <summary>
        /// Department where synchronization was performed.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.DepartmentEntity department;
        
        /// <summary>
        /// Result of synchronization.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.SynchroEntityStatus status;
        
        /// <summary>
        /// Date of last attempt to send an order.
        /// </summary>
        private System.Nullable<System.DateTime> lastSendDate;
        
        /// <summary>
        /// Date of last attempt to get the damp from the synchronization server.
        /// </summary>
        private System.Nullable<System.DateTime> lastReceiveDate;
        
        /// <summary>
        /// Message about error that occurred while sending an order.
        /// </summary>
        private string lastSendError;
        
        /// <summary>
        /// Message about error that occurred while obtaining the damp from the synchronization server.
        /// </summary>
        private string lastReceiveError;
        
        /// <summary>
        /// Revision from synchronization server.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int revisionFrom = 0;
        
        /// <summary>
        /// Last revision from the client.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int revisionTo = 0;
        
        /// <summary>
        /// Entities number.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int entitiesCount = 0;
        
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        protected SynchroEntity() : 
                base()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="id">
        /// Entity id.
        /// </param>
        /// <param name="department">
        /// Department where synchronization was performed.
        /// </param>
        /// <param name="status">
        /// Result of synchronization.
        /// </param>
        /// <param name="lastSendDate">
        /// Date of last attempt to send an order.
        /// </param>
        /// <param name="lastReceiveDate">
        /// Date of last attempt to get the damp from the synchronization server.
        /// </param>
        public SynchroEntity(System.Guid id, Brarovo.Data.DepartmentEntity department, Brarovo.Data.SynchroEntityStatus status, System.Nullable<System.DateTime> lastSendDate, System.Nullable<System.DateTime> lastReceiveDate) : 
                base(id)
        {
            // The revision counters and entity count start at 0 and both error messages at null.
            this.department = department;
            this.status = status;
            this.lastSendDate = lastSendDate;
            this.lastReceiveDate = lastReceiveDate;
        }
        
        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="id">
        /// Entity id.
        /// </param>
        /// <param name="department">
        /// Department where synchronization was performed.
        /// </param>
        /// <param name="status">
        /// Result of synchronization.
        /// </param>
        public SynchroEntity(System.Guid id, Brarovo.Data.DepartmentEntity department, Brarovo.Data.SynchroEntityStatus status) : 
                base(id)
        {
            // Both dates stay null, meaning no send or receive has been attempted yet.
            this.department = department;
            this.status = status;
        }
        
        /// <summary>
        /// Department where synchronization was performed.
        /// </summary>
        public Brarovo.Data.DepartmentEntity Department
        {
            get
            {
                return this.department;
            }
            set
            {
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.department = value;
            }
        }
        
        /// <summary>
        /// Result of synchronization.
        /// </summary>
        public Brarovo.Data.SynchroEntityStatus Status
        {
            get
            {
                return this.status;
            }
            set
            {
                // Status is a class, not an enum, so a null reference is possible and is rejected
                // here.
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.status = value;
            }
        }
        
        /// <summary>
        /// Date of last attempt to send an order.
        /// </summary>
        public System.Nullable<System.DateTime> LastSendDate
        {
            get
            {
                return this.lastSendDate;
            }
            set
            {
                // Records the last attempt whether it succeeded or not; the outcome is in Status
                // and LastSendError.
                this.lastSendDate = value;
            }
        }
        
        /// <summary>
        /// Date of last attempt to get the damp from the synchronization server.
        /// </summary>
        public System.Nullable<System.DateTime> LastReceiveDate
        {
            get
            {
                return this.lastReceiveDate;
            }
            set
            {
                this.lastReceiveDate = value;
            }
        }
        
        /// <summary>
        /// Message about error that occurred while sending an order.
        /// </summary>
        public string LastSendError
        {
            get
            {
                return this.lastSendError;
            }
            set
            {
                this.lastSendError = value;
            }
        }
        
        /// <summary>
        /// Message about error that occurred while obtaining the damp from the synchronization server.
        /// </summary>
        public string LastReceiveError
        {
            get
            {
                return this.lastReceiveError;
            }
            set
            {
                this.lastReceiveError = value;
            }
        }
        
        /// <summary>
        /// Revision from synchronization server.
        /// </summary>
        public int RevisionFrom
        {
            get
            {
                return this.revisionFrom;
            }
            set
            {
                // Defaults to 0 before the first exchange.
                this.revisionFrom = value;
            }
        }
        
        /// <summary>
        /// Last revision from the client.
        /// </summary>
        public int RevisionTo
        {
            get
            {
                return this.revisionTo;
            }
            set
            {
                // Compared with PriceListUpdateDto.RevisionTo; the next update is expected to
                // start from this value.
                this.revisionTo = value;
            }
        }
        
        /// <summary>
        /// Entities number.
        /// </summary>
        public int EntitiesCount
        {
            get
            {
                return this.entitiesCount;
            }
            set
            {
                this.entitiesCount = value;
            }
        }
    }
}
