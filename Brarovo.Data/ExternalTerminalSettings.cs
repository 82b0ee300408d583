using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Настройки внешнего терминала
    /// </summary>
	[RootEntity]
	[DataClass("ExternalTerminalSettings")]
	public class ExternalTerminalSettings : PersistedEntity	{
		/// <summary>
		/// The cash payment type must not be null. The property setter enforces this.
		/// </summary>
		[NotNullField]
		private PaymentType cashPaymentType;
		/// <summary>
		/// The card payment type and the kitchen type may be null.
		/// </summary>
		private PaymentType cardPaymentType;
		private CookingPlaceType cookingPlaceType;

		/// <summary>
		/// The parameterless constructor leaves all fields null.
		/// </summary>
		protected ExternalTerminalSettings() {
		}

	    /// <summary>
	    /// Создает объект со значениями полей типов оплат и типом кухни
	    /// </summary>
	    /// <param name="id">GUID</param>
	    /// <param name="cashPaymentType">Тип оплаты наличным</param>
	    /// <param name="cardPaymentType">Тип платежа по карте</param>
	    /// <param name="cookingPlaceType">Тип кухни</param>
		public ExternalTerminalSettings(Guid id, PaymentType cashPaymentType, PaymentType cardPaymentType, CookingPlaceType cookingPlaceType)
		    : base(id)	{
			this.cashPaymentType = cashPaymentType;
			this.cardPaymentType = cardPaymentType;
			this.cookingPlaceType = cookingPlaceType;
		}
		
        /// <summary>
        /// Создает объект со значениями полей Id и типа наличной оплаты
        /// </summary>
        /// <param name="id">GUID</param>
        /// <param name="cashPaymentType">Тип оплаты наличными</param>
		public ExternalTerminalSettings( Guid id, PaymentType cashPaymentType )
		    : base(id)	{
			// This constructor leaves cardPaymentType and cookingPlaceType null.
			this.cashPaymentType = cashPaymentType;
		}

	    /// <summary>
		/// Тип платежа, соответствующий способу оплаты наличными
		/// </summary>
		public PaymentType CashPaymentType	{
			get {
				return cashPaymentType;
			}
			set {
				// Rejects null to keep the NotNullField rule on the cash payment type.
				if( value == null )	{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				cashPaymentType = value;
			}
		}

		/// <summary>
		/// Payment type for card payments. Null is accepted.
		/// </summary>
		public PaymentType CardPaymentType	{
			get {
				return cardPaymentType;
			}
			set {
				cardPaymentType = value;
			}
		}

		/// <summary>
		/// Kitchen type for the external terminal. Null is accepted.
		/// </summary>
		public CookingPlaceType CookingPlaceType	{
			get {
				return cookingPlaceType;
			}
			set {
				cookingPlaceType = value;
			}
		}
	}
}
