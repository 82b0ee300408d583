/*
 * Root entity of flags classifying a payment method; IPaymentType exposes one as PaymentMethod.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPaymentMethod : IServerEntity, IRootEntity
	{
		bool IsCash { get; }

		bool IsNonCash { get; }

		bool IsPrepay { get; }

		bool IsPostpay { get; }

		bool IsConsideration { get; }
	}
}
