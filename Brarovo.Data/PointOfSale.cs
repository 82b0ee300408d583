/*
 * A persisted root entity with a localizable name for a point of sale. It references a cash
 * register, a conception and a receipt printer, and carries an IsDefault flag. All properties are
 * plain get/set with no null checks, so any reference may be null.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass( "PointOfSale" ), RootEntity]
    public class PointOfSale : LocalizableNamePersistedEntity {

        /// <summary>
        /// Касса.
        /// </summary>
        private CashRegister cashRegister;

        /// <summary>
        /// Концепция.
        /// </summary>
        private Conception conception;

        /// <summary>
        /// Устройство печати пречеков/счетов для данной кассы.
        /// </summary>
        private IPrinterDevice receiptPrinter;

        /// <summary>
        /// Касса, используемая на терминале по умолчанию.
        /// </summary>
        [HasDefaultValue]
        private Boolean isDefault;


        /// <summary>
        /// Marked Obsolete, so C# callers get a compiler warning; it leaves every field at its
        /// default.
        /// </summary>
        [Obsolete( "Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only." )]
        public PointOfSale() : base() {
        }

        /// <summary>
        /// Conception and receipt printer stay null, and IsDefault stays false.
        /// </summary>
        public PointOfSale( Guid id, LocalizableValue name, CashRegister cashRegister ) : base( id, name ) {
            this.cashRegister = cashRegister;
        }

        /// <summary>
        /// Same as above, but cashRegister also stays null.
        /// </summary>
        public PointOfSale( Guid id, LocalizableValue name ) : base( id, name ) {
        }

        public CashRegister CashRegister {
            get { return cashRegister; }
            set { this.cashRegister = value; }
        }

        public Conception Conception {
            get { return conception; }
            set { this.conception = value; }
        }

        /// <summary>
        /// This may be null, and nothing in this class checks it.
        /// </summary>
        public IPrinterDevice ReceiptPrinter {
            get { return receiptPrinter; }
            set { this.receiptPrinter = value; }
        }

        public Boolean IsDefault {
            get { return isDefault; }
            set { this.isDefault = value; }
        }

    }
}
