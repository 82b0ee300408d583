/*
 * Two-value option type, RANDOM and SEQUENT, each held as one static instance with its string
 * value and a resource id formed by prefixing that value.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	[DataClass("DeliveryNumberGenerationOption")]
	[EnumClass]
	public class DeliveryNumberGenerationOption : LocalizableName<DeliveryNumberGenerationOption> {
		public static readonly DeliveryNumberGenerationOption RANDOM = new DeliveryNumberGenerationOption("RANDOM");
		public static readonly DeliveryNumberGenerationOption SEQUENT = new DeliveryNumberGenerationOption("SEQUENT");

		private readonly string __value;
		private readonly string __nameResId;
		private DeliveryNumberGenerationOption(string __value) {
			this.__value = __value;
			// SEQUENT yields DELIVERYNUMBERGENERATIONOPTION_NAME_SEQUENT.
			__nameResId = "DELIVERYNUMBERGENERATIONOPTION_NAME_" + __value;
		}

		/// <summary>
		/// Returns the shared instance for an exact match, so the result can be compared by
		/// reference; other strings, including null, throw ArgumentException.
		/// </summary>
		public static DeliveryNumberGenerationOption Parse(string value) {
			switch (value) {
				case "RANDOM":
					return RANDOM;
				case "SEQUENT":
					return SEQUENT;
				default:
					throw new System.ArgumentException("Undefined enum constant:" + value);
			}
		}

		public static DeliveryNumberGenerationOption[] VALUES {
			get {
				// Fresh two-element array per call.
				return new[] { RANDOM, SEQUENT };
			}
		}

		public string _Value {
			get {
				return __value;
			}
		}

		public override string NameResId {
			get {
				return __nameResId;
			}
		}
	}
}
