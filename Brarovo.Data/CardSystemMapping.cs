/*
 * Maps string keys to payment types and keeps a separate flag and a default payment type. It has
 * no id and derives from no entity type.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("CardSystemMapping")]
	public class CardSystemMapping
	{
		#region Fields
		/// <summary>
		/// Stored independently of defaultPaymentType; setting it to true does not require a
		/// default to be present.
		/// </summary>
		private bool useDefaultPaymentType;
		private PaymentType defaultPaymentType;

		/// <summary>
		/// Created with the instance and exposed only by reference. Add throws ArgumentException
		/// for a key that is already present, while the indexer overwrites it.
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly Dictionary<string, PaymentType> paymentTypes = new Dictionary<string, PaymentType>();
		#endregion

		public CardSystemMapping()
		{
		}

		public CardSystemMapping(bool useDefaultPaymentType, PaymentType defaultPaymentType)
		{
			this.useDefaultPaymentType = useDefaultPaymentType;
			this.defaultPaymentType = defaultPaymentType;
		}

		#region Properties
		public bool UseDefaultPaymentType
		{
			get { return useDefaultPaymentType; }
			set { useDefaultPaymentType = value; }
		}

		public PaymentType DefaultPaymentType
		{
			get { return defaultPaymentType; }
			set { defaultPaymentType = value; }
		}

		public Dictionary<string, PaymentType> PaymentTypes
		{
			get { return paymentTypes; }
		}
		#endregion
	}
}
