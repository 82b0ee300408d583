/*
 * A record form of a budget plan document. It holds the plan's id, type, number, status, audit
 * fields, comment and start date, plus a list of its item records. It mirrors BudgetPlan's fields,
 * but its setters do no null checks and the start date is nullable. The constructor leaves the
 * item list unset.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("BudgetPlanDocumentListRecord")]
    public class BudgetPlanDocumentListRecord
    {
        private Guid? budgetId;
        public Guid? BudgetId
        {
            get { return budgetId; }
            set { budgetId = value; }
        }
        
        /// <summary>
        /// Unlike BudgetPlan.BudgetType, this setter accepts null.
        /// </summary>
        private BudgetType budgetType;
        public BudgetType BudgetType
        {
            get { return budgetType; }
            set { budgetType = value; }
        }
        
        private string number;
        public string Number
        {
            get { return number; }
            set { number = value; }
        }
        
        private DocumentStatus documentStatus;
        public DocumentStatus DocumentStatus
        {
            get { return documentStatus; }
            set { documentStatus = value; }
        }
        
        private DateTime? dateCreated;
        public DateTime? DateCreated
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }
        
        private DateTime? dateModified;
        public DateTime? DateModified
        {
            get { return dateModified; }
            set { dateModified = value; }
        }
        
        private User userCreated;
        public User UserCreated
        {
            get { return userCreated; }
            set { userCreated = value; }
        }
        
        private User userModified;
        public User UserModified
        {
            get { return userModified; }
            set { userModified = value; }
        }
        
        private string comment;
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }
        
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns the item
        /// records.
        /// </summary>
        private List<BudgetPlanDocumentItemListRecord> items;
        public List<BudgetPlanDocumentItemListRecord> Items
        {
            get { return items; }
            set { items = value; }
        }
        
        /// <summary>
        /// Nullable here, while BudgetPlan.StartDate is a plain DateTime.
        /// </summary>
        private DateTime? startDate;
        public DateTime? StartDate
        {
            get { return startDate; }
            set { startDate = value; }
        }

        public BudgetPlanDocumentListRecord() {}

        /// <summary>
        /// The arguments come in two adjacent same-typed pairs: dateCreated and dateModified, then
        /// userCreated and userModified. Swapping either pair compiles without error.
        /// </summary>
        public BudgetPlanDocumentListRecord( Guid? budgetId, BudgetType budgetType, string number, DocumentStatus documentStatus, DateTime? dateCreated, DateTime? dateModified, User userCreated, User userModified, string comment, DateTime? startDate )
        {   
            this.budgetId = budgetId;
            this.budgetType = budgetType;
            this.number = number;
            this.documentStatus = documentStatus;
            this.dateCreated = dateCreated;
            this.dateModified = dateModified;
            this.userCreated = userCreated;
            this.userModified = userModified;
            this.comment = comment;
            this.startDate = startDate;
        }
    }
}
