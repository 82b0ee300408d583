/*
 * Maps card system names to cash server payment types, with an optional fallback for unknown
 * names; ConvertFrom rebuilds the map from persisted settings and GetPaymentType reads it.
 */
using System.Collections.Generic;
using Brarovo.CashServer.PaymentSystem;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using PaymentType = Brarovo.CashServer.PaymentSystem.PaymentType;

namespace Brarovo.CashServer.Data {
	public sealed class CardSystemMapping {
		private bool useDefaultPaymentType;
		private PaymentType defaultPaymentType;
		private readonly Dictionary<string, PaymentType> paymentTypes =
			new Dictionary<string, PaymentType>();

		public PaymentType GetPaymentType(string cardSystemName) {
			PaymentType result;
			// A name missing from the map returns the default payment type when the fallback is
			// on, and that default may itself be null; otherwise a missing name returns null.
			// Lookups use the dictionary's default comparer, so they are exact and case-sensitive,
			// and a null name throws.
			if (!paymentTypes.TryGetValue(cardSystemName, out result) && useDefaultPaymentType) {
				result = defaultPaymentType;
			}
			return result;
		}

		public void ConvertFrom(Brarovo.Data.CardSystemMapping source, IDeserializationContext cache) {
			useDefaultPaymentType = source.UseDefaultPaymentType;
			defaultPaymentType = source.DefaultPaymentType != null
				? CashServer.PaymentSystem.PaymentType.GetPaymentTypeFor(source.DefaultPaymentType, cache)
				: null;
			// Cleared first so that names dropped from the source do not survive a repeated
			// conversion. The indexer assignment below overwrites a repeated key instead of
			// throwing.
			paymentTypes.Clear();
			foreach (var kvp in source.PaymentTypes) {
				paymentTypes[kvp.Key] = CashServer.PaymentSystem.PaymentType.GetPaymentTypeFor(kvp.Value, cache);
			}
		}
	}
}
