/*
 * Three plain data holders, each tagged with a DataClass attribute and a name string. An abstract
 * base carries an optional server instance id and a revision number that subclasses pass through
 * its constructor or set later. A report class holds four independent boolean flags. A first-step
 * class owns a list of items and a product-to-decimal map; both are created with the object and
 * handed out by reference, so callers fill them in place.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Abstract, so it is only created through subclasses, which supply the id and revision through
    /// the protected constructors.
    /// </summary>
    [DataClass("DataUpdate")]
    public abstract class DataUpdate
    {
        /// <summary>
        /// Nullable, so an update can carry no instance id at all.
        /// </summary>
        private Guid? serverInstanceId;
        private int revision;

        /// <summary>
        /// Leaves the id null and the revision 0, the field defaults.
        /// </summary>
        protected DataUpdate()
        {
        }

        protected DataUpdate(Guid? serverInstanceId, int revision)
        {
            this.serverInstanceId = serverInstanceId;
            this.revision = revision;
        }

        /// <summary>
        /// Both properties are writable, so the values given to the constructor can be replaced
        /// later.
        /// </summary>
        public Guid? ServerInstanceId
        {
            get
            {
                return this.serverInstanceId;
            }
            set
            {
                this.serverInstanceId = value;
            }
        }

        public int Revision
        {
            get
            {
                return this.revision;
            }
            set
            {
                this.revision = value;
            }
        }
    }

    [DataClass("DepartmentHealthAnalyzeReport")]
    public class DepartmentHealthAnalyzeReport
    {
        private bool isThereAutomaticClosedUnprocessedSalesDocumentsInPeriod;
        private bool isThereAutomaticClosedUnprocessedWriteoffDocumentsInPeriod;
        private bool isThereNegativeProductBalances;
        private bool saledModifierExists;

        /// <summary>
        /// Protected, so code outside the class and its subclasses must give all four flags through
        /// the public constructor.
        /// </summary>
        protected DepartmentHealthAnalyzeReport()
        {
        }

        /// <summary>
        /// The flags are positional and all of the same type, so swapping two arguments still
        /// compiles but sets the wrong flags.
        /// </summary>
        public DepartmentHealthAnalyzeReport(bool isThereAutomaticClosedUnprocessedSalesDocumentsInPeriod, bool isThereAutomaticClosedUnprocessedWriteoffDocumentsInPeriod, bool isThereNegativeProductBalances, bool saledModifierExists)
        {
            this.isThereAutomaticClosedUnprocessedSalesDocumentsInPeriod = isThereAutomaticClosedUnprocessedSalesDocumentsInPeriod;
            this.isThereAutomaticClosedUnprocessedWriteoffDocumentsInPeriod = isThereAutomaticClosedUnprocessedWriteoffDocumentsInPeriod;
            this.isThereNegativeProductBalances = isThereNegativeProductBalances;
            this.saledModifierExists = saledModifierExists;
        }

        public bool IsThereAutomaticClosedUnprocessedSalesDocumentsInPeriod
        {
            get
            {
                return this.isThereAutomaticClosedUnprocessedSalesDocumentsInPeriod;
            }
            set
            {
                this.isThereAutomaticClosedUnprocessedSalesDocumentsInPeriod = value;
            }
        }

        public bool IsThereAutomaticClosedUnprocessedWriteoffDocumentsInPeriod
        {
            get
            {
                return this.isThereAutomaticClosedUnprocessedWriteoffDocumentsInPeriod;
            }
            set
            {
                this.isThereAutomaticClosedUnprocessedWriteoffDocumentsInPeriod = value;
            }
        }

        public bool IsThereNegativeProductBalances
        {
            get
            {
                return this.isThereNegativeProductBalances;
            }
            set
            {
                this.isThereNegativeProductBalances = value;
            }
        }

        public bool SaledModifierExists
        {
            get
            {
                return this.saledModifierExists;
            }
            set
            {
                this.saledModifierExists = value;
            }
        }
    }

    [DataClass("InventoryFirstStep")]
    public class InventoryFirstStep
    {
        /// <summary>
        /// Getter only: callers cannot swap the list but can add, remove or clear its items.
        /// </summary>
        public List<IncomingInventoryItem> Items
        {
            get
            {
                return this.items;
            }
        }

        /// <summary>
        /// Keys use Product's equality, so Add with an existing key throws while the indexer
        /// overwrites the stored value.
        /// </summary>
        public Dictionary<Product, decimal> DisassembledProducts
        {
            get
            {
                return this.disassembledProducts;
            }
        }

        /// <summary>
        /// The field is readonly and always created here, so Items never returns null.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<IncomingInventoryItem> items = new List<IncomingInventoryItem>();

        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<Product, decimal> disassembledProducts = new Dictionary<Product, decimal>();

        public InventoryFirstStep()
        {
        }
    }
}
