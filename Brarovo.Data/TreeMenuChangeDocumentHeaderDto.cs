namespace Brarovo.Data
{
    /// <summary>
    /// A data transfer object for document of setting tree menu changes for product prices, product set of category. This object doesn't contain document items.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("TreeMenuChangeDocumentHeaderDto")]
    public class TreeMenuChangeDocumentHeaderDto
    {
        /// <summary>
        /// A document id.
        /// </summary>
        private System.Nullable<System.Guid> id;
        
        /// <summary>
        /// A document number.
        /// </summary>
        private string documentNumber;
        
        /// <summary>
        /// A document short name.
        /// </summary>
        private string shortName;
        
        /// <summary>
        /// A day schedule info.
        /// </summary>
        private Brarovo.Data.PeriodScheduleInfo schedule;
        
        /// <summary>
        /// Date from.
        /// </summary>
        private System.Nullable<System.DateTime> dateFrom;
        
        /// <summary>
        /// Date to.
        /// </summary>
        private System.Nullable<System.DateTime> dateTo;
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected TreeMenuChangeDocumentHeaderDto()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// A document id.
        /// </param>
        /// <param name="documentNumber">
        /// A document number.
        /// </param>
        /// <param name="shortName">
        /// A document short name.
        /// </param>
        public TreeMenuChangeDocumentHeaderDto(System.Nullable<System.Guid> id, string documentNumber, string shortName)
        {
            // Schedule and both dates stay null; null dates mean no bound was given.
            this.id = id;
            this.documentNumber = documentNumber;
            this.shortName = shortName;
        }
        
        /// <summary>
        /// A document id.
        /// </summary>
        public System.Nullable<System.Guid> Id
        {
            get
            {
                // Nullable, unlike the document entity's id, so a header can be built before any
                // id is known.
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        
        /// <summary>
        /// A document number.
        /// </summary>
        public string DocumentNumber
        {
            get
            {
                return this.documentNumber;
            }
            set
            {
                this.documentNumber = value;
            }
        }
        
        /// <summary>
        /// A document short name.
        /// </summary>
        public string ShortName
        {
            get
            {
                return this.shortName;
            }
            set
            {
                this.shortName = value;
            }
        }
        
        /// <summary>
        /// A day schedule info.
        /// </summary>
        public Brarovo.Data.PeriodScheduleInfo Schedule
        {
            get
            {
                return this.schedule;
            }
            set
            {
                this.schedule = value;
            }
        }
        
        /// <summary>
        /// Date from.
        /// </summary>
        public System.Nullable<System.DateTime> DateFrom
        {
            get
            {
                return this.dateFrom;
            }
            set
            {
                this.dateFrom = value;
            }
        }
        
        /// <summary>
        /// Date to.
        /// </summary>
        public System.Nullable<System.DateTime> DateTo
        {
            get
            {
                return this.dateTo;
            }
            set
            {
                this.dateTo = value;
            }
        }
    }
}
