/*
 * A cached budget plan document. It has a start date, a budget type, a document number, a status,
 * a comment and created and modified audit fields. Two setters, for BudgetType and DocumentNumber,
 * reject null with ArgumentNullException; all other properties store whatever they are given. The
 * constructors set only the id, start date, type, number and, in one of them, the status.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass( "BudgetPlan" )]
    public class BudgetPlan : CachedEntity  {
        private DateTime startDate;
        
        [NotNullField]
        private BudgetType budgetType;
        
        /// <summary>
        /// Initialised so a plan built with the protected constructor still has a non-null number.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string documentNumber = "";

        /// <summary>
        /// Audit fields that no constructor sets, left for callers to fill.
        /// </summary>
        private User userModified;
        private DateTime? dateModified;
        private User userCreated;
        private DateTime? dateCreated;
        
        private DocumentStatus status;
        
        private string comment;

        protected BudgetPlan() {}
        
        public BudgetPlan( Guid id, DateTime startDate, BudgetType budgetType, string documentNumber, DocumentStatus status ) : base( id )
        {
            this.startDate = startDate;
            this.budgetType = budgetType;
            this.documentNumber = documentNumber;
            this.status = status;
        }
        
        /// <summary>
        /// The same as the constructor above, but without a status, which keeps its default value.
        /// </summary>
        public BudgetPlan( Guid id, DateTime startDate, BudgetType budgetType, string documentNumber ) : base( id )
        {
            this.startDate = startDate;
            this.budgetType = budgetType;
            this.documentNumber = documentNumber;
        }
        
        public DateTime StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }
        
        public BudgetType BudgetType
        {
            get { return budgetType; }
            set {
                // Throws instead of storing null, in line with the NotNullField mark on the field.
                // A rejected assignment leaves the previous value unchanged.
                if ( value == null )
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                budgetType = value;
            }
        }

        public string DocumentNumber
        {
            get { return documentNumber; }
            set {
                // The same null rule as BudgetType, and a rejected value leaves the previous
                // number in place.
                if ( value == null )
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                documentNumber = value;
            }
        }
        
        public User UserModified
        {
            get { return userModified; }
            set { userModified = value; }
        }
        
        public DateTime? DateModified
        {
            get { return dateModified; }
            set { dateModified = value; }
        }
        
        public User UserCreated
        {
            get { return userCreated; }
            set { userCreated = value; }
        }
        
        public DateTime? DateCreated
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }
        
        public DocumentStatus Status
        {
            get { return status; }
            set { status = value; }
        }
        
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

    }
}
