/*
 * Root entity for a payment system. On top of the localizable name from its base, it holds a
 * required friendly name, the products that activate or replenish a card, an account, an optional
 * percentage and an external flag. friendlyName is marked NotNull and its setter throws on null,
 * but both public constructors store whatever is passed. The longer constructor also takes the
 * replenish product. activationProducts, account and ndsPercent are set only through their
 * properties, so they start null. NonCashPaymentType refers to an instance of this class through
 * its PaymentSystem property.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// Payment system interface.
    /// </summary>
    [Brarovo.Framework.Data.RootEntityAttribute()]
    [Brarovo.Framework.Data.DataClassAttribute("PaymentSystem")]
    public class PaymentSystem : Brarovo.Data.LocalizableNamePersistedEntity {
        
        /// <summary>
        /// The constructors store this unchecked; only the setter enforces the NotNull mark.
        /// </summary>
        [Brarovo.Framework.Data.NotNullFieldAttribute()]
        private Brarovo.Data.LocalizableValue friendlyName;
        
        /// <summary>
        /// Null until assigned. The property hands out the list itself, so changes made through the
        /// returned list change this entity.
        /// </summary>
        private System.Collections.Generic.List<Brarovo.Data.Product> activationProducts;
        
        /// <summary>
        /// Set only by the four-argument constructor or by the property.
        /// </summary>
        private Brarovo.Data.Product replenishProduct;
        
        /// <summary>
        /// No constructor sets this, so it is null until assigned through Account.
        /// </summary>
        private Brarovo.Data.Account account;
        
        /// <summary>
        /// Null means no percentage was given. There is no range check, so values outside 0 to 100
        /// are not rejected.
        /// </summary>
        private System.Nullable<decimal> ndsPercent;
        
        /// <summary>
        /// Starts false.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool external;
        
        /// <summary>
        /// Leaves friendlyName null despite its NotNull mark, until the property is assigned.
        /// </summary>
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because i" +
            "t is intended for RPC purposes only.")]
        public PaymentSystem() {
        }
        
        /// <summary>
        /// Stores friendlyName and replenishProduct unchecked; the other fields stay at their
        /// defaults.
        /// </summary>
        public PaymentSystem(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.LocalizableValue friendlyName, Brarovo.Data.Product replenishProduct) : 
                base(id, name) {
            this.friendlyName = friendlyName;
            this.replenishProduct = replenishProduct;
        }
        
        /// <summary>
        /// Same as the longer constructor, but replenishProduct stays null.
        /// </summary>
        public PaymentSystem(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.LocalizableValue friendlyName) : 
                base(id, name) {
            this.friendlyName = friendlyName;
        }
        
        /// <summary>
        /// User-friendly system name.
        /// </summary>
        public Brarovo.Data.LocalizableValue FriendlyName {
            get {
                return this.friendlyName;
            }
            set {
                // Throws before assigning, so the previous name is kept when null is passed.
                if ((value == null)) {
                    throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                this.friendlyName = value;
            }
        }
        
        /// <summary>
        /// The products which can activate the card.
        /// </summary>
        public System.Collections.Generic.List<Brarovo.Data.Product> ActivationProducts {
            get {
                return this.activationProducts;
            }
            // Accepts null and stores the list reference as given.
            set {
                this.activationProducts = value;
            }
        }
        
        /// <summary>
        /// The product which can be sold to replenish the card.
        /// </summary>
        public Brarovo.Data.Product ReplenishProduct {
            get {
                return this.replenishProduct;
            }
            set {
                this.replenishProduct = value;
            }
        }
        
        /// <summary>
        /// Account for payments.
        /// </summary>
        public Brarovo.Data.Account Account {
            get {
                return this.account;
            }
            set {
                this.account = value;
            }
        }
        
        /// <summary>
        /// Percent of nds for payments.
        /// </summary>
        public System.Nullable<decimal> NdsPercent {
            get {
                return this.ndsPercent;
            }
            set {
                // Stored as given, null included.
                this.ndsPercent = value;
            }
        }
        
        /// <summary>
        /// True if plugin is external.
        /// </summary>
        public bool External {
            get {
                return this.external;
            }
            set {
                this.external = value;
            }
        }
    }
}
