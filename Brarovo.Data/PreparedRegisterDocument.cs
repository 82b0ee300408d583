/*
 * Store document that adds a target department, source and destination stores for ingredients, and
 * an owned list of PreparedRegisterItem lines. Each line also holds a required reference back to
 * its document, and adding a line to Items does not set that reference, so callers do both.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PreparedRegisterDocument")]
    public class PreparedRegisterDocument : AbstractStoreDocument
    {
        private DepartmentEntity departmentTo;

        private Store ingredientsStoreFrom;
        private Store ingredientsStoreTo;

        /// <summary>
        /// The list exists from construction and cannot be replaced, only edited, so code reading
        /// Items never has to check for null.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<PreparedRegisterItem> items = new List<PreparedRegisterItem>();

        protected PreparedRegisterDocument()
        {
        }

        public PreparedRegisterDocument(
            Guid id,
            DateTime dateIncoming,
            string documentNumber,
            DocumentStatus status,
            DepartmentEntity departmentTo,
            Store ingredientsStoreFrom,
            Store ingredientsStoreTo
        ) : base(id, dateIncoming, documentNumber, status)
        {
            this.departmentTo = departmentTo;
            this.ingredientsStoreFrom = ingredientsStoreFrom;
            this.ingredientsStoreTo = ingredientsStoreTo;
        }

        /// <summary>
        /// Short form that passes no status to the base and leaves the department and both stores
        /// null, to be filled in later through the setters.
        /// </summary>
        public PreparedRegisterDocument(
            Guid id,
            DateTime dateIncoming,
            string documentNumber
        ) : base(id, dateIncoming, documentNumber)
        {
        }

        public DepartmentEntity DepartmentTo
        {
            get { return departmentTo; }
            set { departmentTo = value; }
        }

        public Store IngredientsStoreFrom
        {
            get { return ingredientsStoreFrom; }
            set { ingredientsStoreFrom = value; }
        }

        public Store IngredientsStoreTo
        {
            get { return ingredientsStoreTo; }
            set { ingredientsStoreTo = value; }
        }

        public List<PreparedRegisterItem> Items
        {
            get { return items; }
        }
    }
}
