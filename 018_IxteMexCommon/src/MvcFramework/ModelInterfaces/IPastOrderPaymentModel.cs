/*
 * Read-only view of one payment of a closed order; Group's type is PaymentGroup, imported under an
 * alias.
 */
using Brarovo.CashServer.Services.Data;

using PastOrderPaymentGroup = Brarovo.Data.PaymentGroup;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IPastOrderPaymentModel
	{
		IPaymentType PaymentType { get; }

		PastOrderPaymentGroup Group { get; }

		decimal Sum { get; }

		string PaymentTypeName { get; }

		bool IsPrepay { get; }
	}
}
