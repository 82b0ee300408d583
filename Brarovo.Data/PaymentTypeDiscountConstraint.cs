/*
 * A persisted root entity that links one payment type to one discount type, with an Unbound flag.
 * Both references are marked NotNullField, and their setters throw on null. The public
 * constructors pass a Guid id to the PersistedEntity base, and the three-argument form leaves
 * unbound at false, the C# default for bool.
 */
using System;
using Brarovo.Common.Util;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    [DataClass("PaymentTypeDiscountConstraint"), RootEntity]
    public class PaymentTypeDiscountConstraint : PersistedEntity {

        [NotNullField]
        private PaymentType paymentType;

        [NotNullField]
        private DiscountType discountType;

        private bool unbound;


        /// <summary>
        /// This constructor leaves both references null until they are assigned.
        /// </summary>
        protected PaymentTypeDiscountConstraint() {}

        public PaymentTypeDiscountConstraint( Guid id, PaymentType paymentType, DiscountType discountType, bool unbound ) : base( id ) {
            this.paymentType = paymentType;
            this.discountType = discountType;
            this.unbound = unbound;
        }

        /// <summary>
        /// Same as the four-argument form, with unbound false.
        /// </summary>
        public PaymentTypeDiscountConstraint( Guid id, PaymentType paymentType, DiscountType discountType ) : base( id ) {
            this.paymentType = paymentType;
            this.discountType = discountType;
        }

        public PaymentType PaymentType {
            get {
                return paymentType;
            }
            set {
                // The null check runs only on assignment through the property; the constructors
                // store their arguments unchecked.
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                paymentType = value;
            }
        }

        public DiscountType DiscountType {
            get {
                return discountType;
            }
            set {
                if ( value == null )
                    throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );

                discountType = value;
            }
        }

        public bool Unbound {
            get {
                return unbound;
            }
            set {
                unbound = value;
            }
        }

    }
}
