/*
 * Data class for non-cash payment types. It extends PaymentType with a payment system reference,
 * card and account settings, printing and signature switches, settings grouped under Epitome,
 * Edelweiss and Hoist prefixes, and flags for treating the payment as a discount. It is the base
 * of BraratroCard51PaymentType and ExternalApiPaymentType, whose full constructors pass
 * paymentSystem here. Each member is a plain field with a property that reads and writes it
 * without checks. Fields with initializers get those values in every constructor, including the
 * RPC one, because all three constructors chain to the base rather than to each other.
 */
using System;

namespace Brarovo.Data {
    
    
    /// <summary>
    /// A class defines non cash payment type.
    /// </summary>
    [Brarovo.Framework.Data.DataClassAttribute("NonCashPaymentType")]
    public class NonCashPaymentType : Brarovo.Data.PaymentType {
        
        /// <summary>
        /// Set only by the full constructor or by the property; the short and RPC constructors
        /// leave it null.
        /// </summary>
        private Brarovo.Data.PaymentSystem paymentSystem;
        
        /// <summary>
        /// Stored as given; both null and empty strings are accepted.
        /// </summary>
        private string cardTypeName;
        
        /// <summary>
        /// Null means no fixed nominal. There is no range check, so zero or negative amounts are
        /// kept as passed.
        /// </summary>
        private System.Nullable<decimal> nominal;
        
        /// <summary>
        /// No constructor sets this, so it is null until assigned through RevenueAccount.
        /// </summary>
        private Brarovo.Data.Account revenueAccount;
        
        /// <summary>
        /// Starts at 2 in every constructor. The setter accepts any int, including zero or
        /// negatives.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int checksNumber = 2;
        
        /// <summary>
        /// This field and printErrorMessages start true, while the unmarked bool flags below
        /// default to false.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool showSignatureConfirmation = true;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool printErrorMessages = true;
        
        /// <summary>
        /// Starts at 1; the property of the same spelling reads and writes it.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int epitomeDefualtNumber = 1;
        
        /// <summary>
        /// Starts at 21, the same initial value as edelweissDepartmentCode, but the two fields are
        /// set independently.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int epitomeOutletNumber = 21;
        
        /// <summary>
        /// No initializer and no constructor sets this, so it is null until assigned. The property
        /// returns the dictionary reference itself, so edits made through the returned object
        /// change this mapping.
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Guid, decimal> epitomeCategoryMapping;
        
        /// <summary>
        /// Defaults to false.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool epitomePrepaidOnly;
        
        /// <summary>
        /// Starts at 21 and is changed only through EdelweissDepartmentCode.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private int edelweissDepartmentCode = 21;
        
        /// <summary>
        /// Starts true, so room number editing is on unless it is turned off.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool hoistCanEditRoomNumber = true;
        
        /// <summary>
        /// proccessAsDiscount, fiscalizeAsDiscount and fiscalizeZeroBill all default to false.
        /// Nothing here ties them together, so any combination can be stored.
        /// </summary>
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool proccessAsDiscount;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool fiscalizeAsDiscount;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool fiscalizeZeroBill;
        
        /// <summary>
        /// No constructor sets this, so it stays null until assigned.
        /// </summary>
        private Brarovo.Data.DiscountCardType replaceDiscount;
        
        [Brarovo.Framework.Data.HasDefaultValueAttribute()]
        private bool canDisplayChange;
        
        /// <summary>
        /// Only the field initializers apply, so paymentSystem and all unmarked references are
        /// null.
        /// </summary>
        [System.ObsoleteAttribute("Although this constructor is public, it is advisable not to call it in C# code, because i" +
            "t is intended for RPC purposes only.")]
        public NonCashPaymentType() {
        }
        
        /// <summary>
        /// Passes everything except paymentSystem to PaymentType and stores paymentSystem here; all
        /// other fields keep their initial values.
        /// </summary>
        public NonCashPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, bool printCheque, string chequeCaption, bool combinable, Brarovo.Data.PaymentGroup paymentGroup, Brarovo.Data.PaymentProcessingType paymentProcessingType, Brarovo.Data.PaymentSystem paymentSystem) : 
                base(id, name, printCheque, chequeCaption, combinable, paymentGroup, paymentProcessingType) {
            this.paymentSystem = paymentSystem;
        }
        
        /// <summary>
        /// Leaves paymentSystem null. The short constructors of both derived classes shown reach
        /// this one.
        /// </summary>
        public NonCashPaymentType(System.Guid id, Brarovo.Data.LocalizableValue name, Brarovo.Data.PaymentGroup paymentGroup) : 
                base(id, name, paymentGroup) {
        }
        
        /// <summary>
        /// Payment system ref.
        /// </summary>
        public Brarovo.Data.PaymentSystem PaymentSystem {
            get {
                return this.paymentSystem;
            }
            set {
                this.paymentSystem = value;
            }
        }
        
        /// <summary>
        /// Name of the card type. May be empty if not applicable.
        /// </summary>
        public string CardTypeName {
            get {
                return this.cardTypeName;
            }
            set {
                this.cardTypeName = value;
            }
        }
        
        /// <summary>
        /// Card nominal amount, if cards with established Nominal are being sold, or null if it is not allowed to sell cards with nominal equals data amount.
        /// </summary>
        public System.Nullable<decimal> Nominal {
            get {
                return this.nominal;
            }
            set {
                this.nominal = value;
            }
        }
        
        /// <summary>
        /// Account for non-cash payment.
        /// </summary>
        public Brarovo.Data.Account RevenueAccount {
            get {
                return this.revenueAccount;
            }
            set {
                this.revenueAccount = value;
            }
        }
        
        /// <summary>
        /// Reads and writes checksNumber without a range check.
        /// </summary>
        public int ChecksNumber {
            get {
                return this.checksNumber;
            }
            set {
                this.checksNumber = value;
            }
        }
        
        public bool ShowSignatureConfirmation {
            get {
                return this.showSignatureConfirmation;
            }
            set {
                this.showSignatureConfirmation = value;
            }
        }
        
        public bool PrintErrorMessages {
            get {
                return this.printErrorMessages;
            }
            set {
                this.printErrorMessages = value;
            }
        }
        
        /// <summary>
        /// The name matches the field exactly, so both keep this spelling.
        /// </summary>
        public int EpitomeDefualtNumber {
            get {
                return this.epitomeDefualtNumber;
            }
            set {
                this.epitomeDefualtNumber = value;
            }
        }
        
        public int EpitomeOutletNumber {
            get {
                return this.epitomeOutletNumber;
            }
            set {
                this.epitomeOutletNumber = value;
            }
        }
        
        /// <summary>
        /// Returns the stored dictionary rather than a copy; the value is null until it is set.
        /// </summary>
        public System.Collections.Generic.Dictionary<System.Guid, decimal> EpitomeCategoryMapping {
            get {
                return this.epitomeCategoryMapping;
            }
            set {
                this.epitomeCategoryMapping = value;
            }
        }
        
        public bool EpitomePrepaidOnly {
            get {
                return this.epitomePrepaidOnly;
            }
            set {
                this.epitomePrepaidOnly = value;
            }
        }
        
        public int EdelweissDepartmentCode {
            get {
                return this.edelweissDepartmentCode;
            }
            set {
                this.edelweissDepartmentCode = value;
            }
        }
        
        public bool HoistCanEditRoomNumber {
            get {
                return this.hoistCanEditRoomNumber;
            }
            set {
                this.hoistCanEditRoomNumber = value;
            }
        }
        
        /// <summary>
        /// True, if payment should be proccessed as discount.
        /// </summary>
        public bool ProccessAsDiscount {
            get {
                return this.proccessAsDiscount;
            }
            set {
                this.proccessAsDiscount = value;
            }
        }
        
        /// <summary>
        /// True, if payment should be fiscalized as discount.
        /// </summary>
        public bool FiscalizeAsDiscount {
            get {
                return this.fiscalizeAsDiscount;
            }
            set {
                this.fiscalizeAsDiscount = value;
            }
        }
        
        /// <summary>
        /// True, if payment should fiscalize when 0 banknotes pas in, in read data mode.
        /// </summary>
        public bool FiscalizeZeroBill {
            get {
                return this.fiscalizeZeroBill;
            }
            set {
                this.fiscalizeZeroBill = value;
            }
        }
        
        /// <summary>
        /// If payment has the only one discount type, user may need to replace this type with autocreated. In this case this type should be pointed.
        /// </summary>
        public Brarovo.Data.DiscountCardType ReplaceDiscount {
            get {
                return this.replaceDiscount;
            }
            set {
                this.replaceDiscount = value;
            }
        }
        
        /// <summary>
        /// True, if change can be displayed on the data window for this data type. False, if change should not be displayed.
        /// </summary>
        public bool CanDisplayChange {
            get {
                return this.canDisplayChange;
            }
            set {
                this.canDisplayChange = value;
            }
        }
    }
}
