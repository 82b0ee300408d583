/*
 * Payment summary for one register: point of sale name, the register, payment and prepayment sums,
 * and item count.
 */
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MvcFramework.ModelInterfaces
{
    public interface ICashRegisterPaymentInfoModel
    {
        string PointOfSaleName { get; }
        ICashRegister CashRegister { get; }
        decimal PaymentSum { get; }
        decimal PrepaymentsSum { get; }
        int ItemsCount { get; }
    }
}
