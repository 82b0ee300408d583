using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Payment transaction of an order.</summary>
    public interface IOrderPaymentTransaction
    {
        Guid OrderId { get; }
        IOrder Order { get; }
        IUser Cashier { get; }
        IAuthData AuthData { get; }
        DateTime Date { get; }
        decimal Sum { get; }
        bool IsFiscal { get; }
        bool IsPurchase { get; }
        bool IsWaiterDebt { get; }
        bool IsDeliveryOrder { get; }
        ICurrencyInfo CurrencyInfo { get; }
        IPaymentType PaymentType { get; }
        IDonationType DonationType { get; }
        OrderPaymentTransactionType TransactionType { get; }
        int ChequeNumber { get; }
    }
}
