namespace Brarovo.Data
{
    /// <summary>
    /// A document of setting prices for products and/or including products in categories.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("TreeMenuChangeDocument")]
    public class TreeMenuChangeDocument : Brarovo.Data.ProcessableDocument
    {
        /// <summary>
        /// The short name of the document.
        /// </summary>
        private string shortName;
        
        /// <summary>
        /// A day schedule info.
        /// </summary>
        private Brarovo.Data.PeriodScheduleInfo schedule;
        
        /// <summary>
        /// The date where document is valid to.
        /// </summary>
        private System.DateTime dateTo;
        
        /// <summary>
        /// A descendant for this class must call a constructor without arguments.
        /// </summary>
        protected TreeMenuChangeDocument() : 
                base()
        {
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// A document id.
        /// </param>
        /// <param name="dateIncoming">
        /// A date when document is imported into a front office system.
        /// </param>
        /// <param name="documentNumber">
        /// A document number.
        /// </param>
        /// <param name="status">
        /// A document status.
        /// </param>
        /// <param name="dateTo">
        /// The date where document is valid to.
        /// </param>
        public TreeMenuChangeDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, Brarovo.Data.DocumentStatus status, System.DateTime dateTo) : 
                base(id, dateIncoming, documentNumber, status)
        {
            // The short constructor overload below sets only this field as well; schedule and
            // short name stay null until assigned through their setters.
            this.dateTo = dateTo;
        }
        
        /// <summary>
        /// A class constructor.
        /// </summary>
        /// <param name="id">
        /// A document id.
        /// </param>
        /// <param name="dateIncoming">
        /// A date when document is imported into a front office system.
        /// </param>
        /// <param name="documentNumber">
        /// A document number.
        /// </param>
        /// <param name="dateTo">
        /// The date where document is valid to.
        /// </param>
        public TreeMenuChangeDocument(System.Guid id, System.DateTime dateIncoming, string documentNumber, System.DateTime dateTo) : 
                base(id, dateIncoming, documentNumber)
        {
            // Status is left to the base constructor's own default in this overload, so only the
            // valid-to date is set here.
            this.dateTo = dateTo;
        }
        
        /// <summary>
        /// Departments where document is valid.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private readonly System.Collections.Generic.HashSet<DepartmentEntity> departments = new System.Collections.Generic.HashSet<DepartmentEntity>();
        
        /// <summary>
        /// A list of children departments for departments specified in the document.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private readonly System.Collections.Generic.HashSet<DepartmentEntity> includedDepartments = new System.Collections.Generic.HashSet<DepartmentEntity>();
        
        /// <summary>
        /// Summary of the processing result; starts empty rather than null so readers can append or
        /// display it without a null check.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private string documentSummary = "";
        
        /// <summary>
        /// A collection of document items.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private readonly System.Collections.Generic.List<Brarovo.Data.TreeMenuChangeDocumentItem> items = new System.Collections.Generic.List<TreeMenuChangeDocumentItem>();
        
        /// <summary>
        /// Determines whether all items of the previous prices list are removed from the tree menu when the document is processed.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private System.Nullable<bool> deletePreviousMenu = false;
        
        /// <summary>
        /// Departments where document is valid.
        /// </summary>
        public System.Collections.Generic.HashSet<DepartmentEntity> Departments
        {
            get
            {
                // The live set is returned, not a copy; callers add and remove departments
                // directly, and there is no setter, so the instance never changes.
                return this.departments;
            }
        }
        
        /// <summary>
        /// A list of children departments for departments specified in the document.
        /// </summary>
        public System.Collections.Generic.HashSet<DepartmentEntity> IncludedDepartments
        {
            get
            {
                // Kept apart from Departments so the explicitly chosen departments and their
                // derived children can be told apart; the same live-set rule applies.
                return this.includedDepartments;
            }
        }
        
        /// <summary>
        /// The field with message about result of this document processing.
        /// </summary>
        public string DocumentSummary
        {
            get
            {
                return this.documentSummary;
            }
            set
            {
                // Enforces the NotNull marking at assignment time; an empty string is the way to
                // clear the summary.
                if ((value == null))
                {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.documentSummary = value;
            }
        }
        
        /// <summary>
        /// The short name of the document.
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
        /// A collection of document items.
        /// </summary>
        public System.Collections.Generic.List<Brarovo.Data.TreeMenuChangeDocumentItem> Items
        {
            get
            {
                // The list order is the only order kept here; the items' own Num values are not
                // checked against it.
                return this.items;
            }
        }
        
        /// <summary>
        /// Determines whether all items of the previous prices list are removed from the tree menu when the document is processed.
        /// </summary>
        public System.Nullable<bool> DeletePreviousMenu
        {
            get
            {
                // Nullable although it starts as false; a null value is distinct from false and
                // callers must decide how to treat it.
                return this.deletePreviousMenu;
            }
            set
            {
                this.deletePreviousMenu = value;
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
        /// The date where document is valid to.
        /// </summary>
        public System.DateTime DateTo
        {
            get
            {
                return this.dateTo;
            }
            set
            {
                // Unlike the other DateTo properties in these classes this one is not nullable, so
                // an open-ended document still needs some concrete date.
                this.dateTo = value;
            }
        }
    }
}
