using System;
using System.Linq.Expressions;
using Brarovo.Framework.Data;

using Brarovo.Common.Extensions;

using XmlFormat = Brarovo.Framework.Common.XmlSerialization.XmlFormat;
namespace Brarovo.Data
{
	/// <summary>
	/// An abstract ancestor for DeliveryPrepayItemDto and DeliveryPostpayItemDto. 
	/// </summary>
	[DataClass("DeliveryPaymentItemDto")]
	public abstract class DeliveryPaymentItemDto
	{
		/// <summary>
		/// Gets or sets the unique identifier of this prepayment.
		/// </summary>
		private Guid id;
		/// <summary>
		/// Gets or sets the type of payment.
		/// </summary>
		[NotNullField]
		private PaymentTypeDto paymentType;
		/// <summary>
		/// Gets or sets the payment sum.
		/// </summary>
		[HasDefaultValue]
		private decimal sum;
        /// <summary>
        /// Gets or sets a value indicating whether it is prepayment.
        /// </summary>
        private bool isPrepay;
        /// <summary>
        /// Gets or sets a value indicating whether it is preliminary account.
        /// </summary>
        private bool isPreliminary;
        /// <summary>
        /// External payment (non R-keeper one).
        /// </summary>
        private bool isExternal;
        /// <summary>
        /// Is processed externally
        /// </summary>
        private bool isProcessedExternally;
        /// <summary>
        /// Is External payment fiscalized
        /// </summary>
        private bool isFiscalizedExternally;
        /// <summary>
        /// Additional data объект JSON в котором могут содержаться любые данные, необходимые для внешних правил. На фронте их читать не нужно.
        /// </summary>
        private String additionalData;
        /// <summary>
        /// Дополнительная информация о чеке для отображения в онлайн кассах
        /// </summary>
        private ChequeAdditionalInfoDto chequeAdditionalInfo;
        /// <summary>
        /// Детали организации для передачи для печати чека
        /// </summary>
        private OrganizationDetailsInfoDto organizationDetailsInfo;
		#region Value object behavior

		/// <summary>
		/// Equality and hashing rest only on id; payment type, sum and the flags play no part.
		/// </summary>
		public bool Equals(DeliveryPaymentItemDto other)
		{
			if (ReferenceEquals(null, other))
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return other.id.Equals(id);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			// Compares runtime types, so a prepay item and a postpay item sharing an id are not
			// equal; this base class is abstract, so both sides are always derived types.
			if (obj.GetType() != GetType())
				return false;

			// Reached only when both objects have the same runtime type, so this cast never fails.
			return Equals((DeliveryPaymentItemDto) obj);
		}

		/// <summary>
		/// Hashes only the id; mutating Id while the object is stored in a hashed collection breaks
		/// lookups.
		/// </summary>
		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
		
		#endregion

        /// <summary>
        /// Do not use directly!!! This constructor exists only for RPC purposes.
        /// </summary>
        protected DeliveryPaymentItemDto() {
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="DeliveryPaymentItemDto">DeliveryPaymentItemDto</see> class.
		/// </summary>
		/// <param name="id">The unique identifier of this prepayment.</param>
		/// <param name="paymentType">The type of payment.</param>
		/// <param name="sum">The payment sum.</param>
        /// <param name="isPrepay"><c>True</c>, if it is prepayment.</param>
        /// <param name="isPreliminary">True for preliminary bill</param>
        /// <param name="isExternal">True for External payment (non R-keeper one).</param>
        /// <param name="isProcessedExternally">True for External payment processed by external plugin</param>
        /// <param name="isFiscalizedExternally">True for External payment with external fiscalization</param>
        /// <param name="additionalData">Additional data - object JSON - may be any data used by cashless payment system or external plugin</param>
        /// <param name="chequeAdditionalInfo">additional cheque info</param>
        /// <param name="organizationDetailsInfo">organisation details of current store</param>
		protected DeliveryPaymentItemDto(Guid id, PaymentTypeDto paymentType, decimal sum, bool isPrepay, bool isPreliminary, bool isExternal, bool isProcessedExternally, bool isFiscalizedExternally, string additionalData, ChequeAdditionalInfoDto chequeAdditionalInfo, OrganizationDetailsInfoDto organizationDetailsInfo)
		{
			this.id = id;
			this.paymentType = paymentType;
			this.sum = sum;
            // The flags and the extra info objects are copied as given; additionalData and the two
            // info objects may be null.
            this.isPrepay = isPrepay;
            this.isPreliminary = isPreliminary;
            this.isExternal = isExternal;
            this.isProcessedExternally = isProcessedExternally;
            this.isFiscalizedExternally = isFiscalizedExternally;
            this.additionalData = additionalData;
            this.chequeAdditionalInfo = chequeAdditionalInfo;
            this.organizationDetailsInfo = organizationDetailsInfo;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DeliveryPaymentItemDto">DeliveryPaymentItemDto</see> class.
		/// </summary>
		/// <param name="id">The unique identifier of this prepayment.</param>
		/// <param name="paymentType">The type of payment.</param>
		/// <param name="sum">The payment sum.</param>
		protected DeliveryPaymentItemDto(Guid id, PaymentTypeDto paymentType, decimal sum)
		{
			// The short constructor leaves every flag false and additionalData,
			// chequeAdditionalInfo and organizationDetailsInfo null.
			this.id = id;
			// Neither constructor checks paymentType for null; only the PaymentType setter
			// enforces the NotNull rule.
			this.paymentType = paymentType;
			this.sum = sum;
		}

		/// <summary>
		/// Gets or sets the unique identifier of this prepayment.
		/// </summary>
		public Guid Id
		{
			get { return id; }
			set { id = value; }
		}

		/// <summary>
		/// Gets or sets the type of payment.
		/// </summary>
		public PaymentTypeDto PaymentType
		{
			get { return paymentType; }
			set 
			{
				// Enforces NotNullField on assignment; a null here throws instead of reaching the
				// field.
				if (value == null) {
					throw new ArgumentNullException( "value", "Unable to assign null to property marked as NotNull" );
				}
				paymentType = value; 
			}
		}

		/// <summary>
		/// Gets or sets the payment sum.
		/// </summary>
		public decimal Sum
		{
			get { return sum; }
			set { sum = value; }
		}

	    /// <summary>
	    /// Gets or sets a value indicating whether it is prepayment.
	    /// </summary>
	    public bool IsPrepay
	    {
            get { return isPrepay; }
	        set { isPrepay = value; }
	    }

        /// <summary>
        /// Gets or sets a value indicating whether it is preliminary account.
        /// </summary>
        public bool IsPreliminary
        {
            get { return isPreliminary; }
            set { isPreliminary = value; }
        }

        /// <summary>
        /// External payment (non R-keeper one).
        /// </summary>
        public bool IsExternal
        {
            get { return isExternal; }
            set { isExternal = value; }
        }

        /// <summary>
	    /// Is processed externally
	    /// </summary>
	    public bool IsProcessedExternally { get { return isProcessedExternally; } set { isProcessedExternally = value; }}

	    /// <summary>
	    /// Is External payment fiscalized
	    /// </summary>
	    public bool IsFiscalizedExternally { get { return isFiscalizedExternally; } set { isFiscalizedExternally = value; }}

        /// <summary>
        /// Объект JSON в котором могут содержаться любые данные, необходимые для внешних правил. На фронте их читать не нужно.
        /// </summary>
	    public string AdditionalData { get { return additionalData; } set { additionalData = value; }}

        /// <summary>
        /// Дополнительная информация о чеке для отображения в онлайн кассах
        /// </summary>
	    public ChequeAdditionalInfoDto ChequeAdditionalInfo { get { return chequeAdditionalInfo; } set { chequeAdditionalInfo = value; }}

        /// <summary>
        /// Детали организации для передачи для печати чека
        /// </summary>
        public OrganizationDetailsInfoDto OrganizationDetailsInfo { get { return organizationDetailsInfo; } set { organizationDetailsInfo = value; }}
    }
}
