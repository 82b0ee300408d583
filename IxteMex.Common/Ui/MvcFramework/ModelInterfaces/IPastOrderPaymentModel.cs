/*
 * One payment of a closed order: type and group, sum, type name and whether it was a prepayment.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface IPastOrderPaymentModel
    {
        IPaymentType PaymentType { get; }

        PaymentGroup Group { get; }

        decimal Sum { get; }

        string PaymentTypeName { get; }
        bool IsPrepay { get; }
    }
}
