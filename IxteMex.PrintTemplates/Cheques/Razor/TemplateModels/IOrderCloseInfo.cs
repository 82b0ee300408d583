using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Order close info as print templates see it.</summary>
    public interface IOrderCloseInfo {
        IUser Cashier { get; }
        DateTime Time { get; }
        decimal Change { get; }
        IEnumerable<IOrderPaymentTransaction> PaymentTransactions { get; }
        IEnumerable<IDiscountItem> DiscountsForPaymentsAsDiscount { get; }
    }
}
