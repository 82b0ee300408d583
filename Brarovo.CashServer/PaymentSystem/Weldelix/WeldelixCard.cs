/*
 * Mutable Weldelix card data, made of a number, a PIN and an integer type, converted to and from
 * the back-office Brarovo.Data.WeldelixCard.
 */
using Brarovo.Framework.Common.CardProcessor;
using Brarovo.Common.Extensions;

namespace Brarovo.CashServer.PaymentSystem.Weldelix
{
	/// <summary>
	/// Weldelix card class.
	/// </summary>
	public sealed class WeldelixCard : ICardInfo
	{
		#region Constants

		public const string TYPE = "weldelix";

		#endregion

		private string number;
		private string pin;
		private int type;

		public string Number {
			get { return number; }
			set { number = value; }
		}

		public string Pin {
			get { return pin; }
			set { pin = value; }
		}

		public int Type {
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// An empty number and PIN with type 1 are the defaults, also used when only a number is
		/// given.
		/// </summary>
		public WeldelixCard() : this(string.Empty, string.Empty, 1) {}

		public WeldelixCard(string number) : this(number, string.Empty, 1) {}

		public WeldelixCard(string number, string pin, int type) {
			this.number = number;
			this.pin = pin;
			this.type = type;
		}

		public Brarovo.Data.WeldelixCard ConvertTo() {
			return new Brarovo.Data.WeldelixCard(number, pin, type);
		}

		/// <summary>
		/// source must not be null. Its Type passes through GetValueOrFakeDefault before it is
		/// stored in the int field.
		/// </summary>
		public void ConvertFrom(Brarovo.Data.WeldelixCard source) {
			number = source.Number;
			pin = source.Pin;
			type = source.Type.GetValueOrFakeDefault();
		}
	}
}
