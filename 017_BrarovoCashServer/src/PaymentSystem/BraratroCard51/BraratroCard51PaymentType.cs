/*
 * Represents the BraratroCard51 non-cash payment type on the cash server. It builds the
 * back-office Brarovo.Data.BraratroCard51PaymentType, fills itself from one, and creates payment
 * items for this type.
 */
using System;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.ReadWrite;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
	public sealed class BraratroCard51PaymentType
		: NonCashPaymentType, IRmsAssignable<Brarovo.Data.BraratroCard51PaymentType>, IBraratroCard51PaymentType
	{
		public override Brarovo.Data.PaymentType GetRmsPaymentType() {
			return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.BraratroCard51PaymentType>();
		}

		/// <summary>
		/// Forwards to the ConvertFrom it inherits through NonCashPaymentType, which reads the
		/// source's fields.
		/// </summary>
		void IRmsAssignable<Brarovo.Data.BraratroCard51PaymentType>.ConvertFrom(Brarovo.Data.BraratroCard51PaymentType source, IDeserializationContext cache) {
			ConvertFrom(source, cache);
		}

		public override IPaymentItem GetPaymentItem(Guid? guestId) {
			// Each call makes a new item with a fresh Guid and this type as its payment type;
			// guestId is not passed on, and the third argument is null.
			return Services.DataFactory.CreateBraratroCard51PaymentItem(Guid.NewGuid(), this, null);
		}
	}
}
