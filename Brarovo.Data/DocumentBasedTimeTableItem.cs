namespace Brarovo.Data
{
    /// <summary>
    /// A document based time table item.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("DocumentBasedTimeTableItem")]
    public abstract class DocumentBasedTimeTableItem : AbstractKeyedTimeTableItem
    {
        /// <summary>
        /// An id of the document.
        /// </summary>
        private System.Guid documentId;
        
        /// <summary>
        /// Physical document's number.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private string documentNumber = "";
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected DocumentBasedTimeTableItem() : 
                base()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// An item id.
        /// </param>
        /// <param name="dateFrom">
        /// A beginning date of where the time table item is valid.
        /// </param>
        /// <param name="dateTo">
        /// An ending date of where the time table item is valid.
        /// </param>
        /// <param name="documentId">
        ///  An id of the document.
        /// </param>
        /// <param name="documentNumber">
        /// Physical document's number.
        /// </param>
        protected DocumentBasedTimeTableItem(System.Guid id, System.Nullable<System.DateTime> dateFrom, System.Nullable<System.DateTime> dateTo, System.Guid documentId, string documentNumber) : 
                base(id, dateFrom, dateTo)
        {
            // documentNumber is stored unchecked here, so a null can get in through a constructor
            // even though the property setter refuses it.
            this.documentId = documentId;
            this.documentNumber = documentNumber;
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// An item id.
        /// </param>
        /// <param name="documentId">
        ///  An id of the document.
        /// </param>
        /// <param name="documentNumber">
        /// Physical document's number.
        /// </param>
        protected DocumentBasedTimeTableItem(System.Guid id, System.Guid documentId, string documentNumber) : 
                base(id)
        {
            // The date range is left to the base overload with only an id, so dateFrom and dateTo
            // get whatever default that overload gives.
            this.documentId = documentId;
            this.documentNumber = documentNumber;
        }
        
        /// <summary>
        /// An id of the document.
        /// </summary>
        public System.Guid DocumentId
        {
            get
            {
                // Plain Guid, not nullable, so an unset id reads as Guid.Empty rather than null.
                return this.documentId;
            }
            set
            {
                this.documentId = value;
            }
        }
        
        /// <summary>
        /// Physical document's number.
        /// </summary>
        public string DocumentNumber
        {
            get
            {
                return this.documentNumber;
            }
            set
            {
                if ((value == null))
                {
                    // Use an empty string, the field's default, when there is no document number.
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.documentNumber = value;
            }
        }
    }
}
