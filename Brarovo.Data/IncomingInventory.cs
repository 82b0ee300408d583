/*
 * An inventory document for a store with two lists of counted lines, a first-step list and the
 * main list, plus a per-product map of disassembled amounts. It also records the surplus and
 * shortage accounts, a current step number, an optional session id and three flags. The three
 * collections are readonly and created empty, so callers add lines to the returned objects rather
 * than replacing them. Besides the AbstractStoreDocument base, the class implements three further
 * interfaces.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Data
{
    [Brarovo.Framework.Data.DataClassAttribute("IncomingInventory")]
    public class IncomingInventory : AbstractStoreDocument, PartiallyProcessableDocument, ManualOrAutomaticDocument, ProducerDocument
    {
        /// <summary>
        /// Main lines. Each IncomingInventoryItem holds its own Inventory back-reference, and
        /// adding the item here does not set it.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private readonly System.Collections.Generic.List<IncomingInventoryItem> items = new System.Collections.Generic.List<IncomingInventoryItem>();

        /// <summary>
        /// First-step lines use a separate item type with the same base and are kept in their own
        /// list, so one product may appear in both lists with different amounts.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private readonly System.Collections.Generic.List<IncomingInventoryFirstStepItem> itemsFirstStep = new System.Collections.Generic.List<IncomingInventoryFirstStepItem>();

        /// <summary>
        /// Keyed by Product with a decimal amount. A second Add for the same product throws
        /// ArgumentException, while the indexer overwrites the earlier amount.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute]
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private readonly System.Collections.Generic.Dictionary<Product, decimal> disassembledProducts = new System.Collections.Generic.Dictionary<Product, decimal>();

        private Store store;

        /// <summary>
        /// Surplus and shortage accounts are separate references. Both may be null, and the
        /// three-argument constructor leaves them so.
        /// </summary>
        private Account accountSurplus;

        private Account accountShortage;

        /// <summary>
        /// A plain int. With the short constructor it stays 0, the number
        /// IncomingInventoryStep.INVALID carries, and nothing here limits it to the 0–3 range of
        /// those steps.
        /// </summary>
        private int currentStep;

        /// <summary>
        /// Null when the document has no session id; no constructor sets it.
        /// </summary>
        private System.Nullable<System.Guid> sessionId;

        [Obsolete("Deprecated in Java code")]
        private System.Nullable<System.Guid> operationalDayId;

        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private bool registerTurnover;

        /// <summary>
        /// Nullable but defaulting to false, so it holds null only if a caller sets null
        /// explicitly.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private System.Nullable<bool> isAutomatic = false;

        /// <summary>
        /// Also nullable, but defaulting to true; code testing it has to decide how to treat null.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute]
        private System.Nullable<bool> editable = true;

        [System.Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public IncomingInventory()
        {
        }

        /// <summary>
        /// The base takes id, date, number and status, and this class stores the store, both
        /// accounts and the step without checks.
        /// </summary>
        public IncomingInventory(System.Guid id, System.DateTime dateIncoming, string documentNumber, DocumentStatus status, Store store, Account accountSurplus, Account accountShortage, int currentStep)
            : base(id, dateIncoming, documentNumber, status)
        {
            this.store = store;
            this.accountSurplus = accountSurplus;
            this.accountShortage = accountShortage;
            this.currentStep = currentStep;
        }

        public IncomingInventory(System.Guid id, System.DateTime dateIncoming, string documentNumber)
            : base(id, dateIncoming, documentNumber)
        {
        }

        public System.Collections.Generic.List<IncomingInventoryItem> Items
        {
            get
            {
                return items;
            }
        }

        public System.Collections.Generic.List<IncomingInventoryFirstStepItem> ItemsFirstStep
        {
            get
            {
                return itemsFirstStep;
            }
        }

        public System.Collections.Generic.Dictionary<Product, decimal> DisassembledProducts
        {
            get
            {
                return disassembledProducts;
            }
        }

        public Store Store
        {
            get
            {
                return store;
            }
            set
            {
                store = value;
            }
        }

        public Account AccountSurplus
        {
            get
            {
                return accountSurplus;
            }
            set
            {
                accountSurplus = value;
            }
        }

        public Account AccountShortage
        {
            get
            {
                return accountShortage;
            }
            set
            {
                accountShortage = value;
            }
        }

        public int CurrentStep
        {
            get
            {
                return currentStep;
            }
            set
            {
                currentStep = value;
            }
        }

        public System.Nullable<System.Guid> SessionId
        {
            get
            {
                return sessionId;
            }
            set
            {
                sessionId = value;
            }
        }

        [Obsolete("Deprecated in Java code")]
        public System.Nullable<System.Guid> OperationalDayId
        {
            get
            {
                return operationalDayId;
            }
            set
            {
                operationalDayId = value;
            }
        }

        public System.Nullable<bool> IsAutomatic
        {
            get
            {
                return isAutomatic;
            }
            set
            {
                isAutomatic = value;
            }
        }

        public bool RegisterTurnover
        {
            get
            {
                return registerTurnover;
            }
            set
            {
                registerTurnover = value;
            }
        }

        public System.Nullable<bool> Editable
        {
            get
            {
                return editable;
            }
            set
            {
                editable = value;
            }
        }
    }
}
