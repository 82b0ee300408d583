using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Order as print templates see it.</summary>
    public interface IOrder {
        Guid OrderId { get; }
        int Number { get; }
        string TabName { get; }
        string OriginName { get; }
        DateTime OpenTime { get; }
        IOrderType Type { get; }
        ITable Table { get; }
        IUser Waiter { get; }
        int InitialGuestsCount { get; }
        IPriceCategory PriceCategory { get; }
        IPriceCategory DefaultPriceCategory { get; }
        IOrderCloseInfo CloseInfo { get; }
        IReserve Reserve { get; }
        IDelivery Delivery { get; }
        IClientBinding ClientBinding { get; }
        IEnumerable<IGuest> Guests { get; }
        IEnumerable<IPaymentItem> Payments { get; }
        IEnumerable<IPaymentItem> PrePayments { get; }
        IEnumerable<IPaymentItem> Donations { get; }
        IEnumerable<IDiscountItem> DiscountItems { get; }
        IEnumerable<string> FiscalChequeNumbers { get; }
        IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates { get; }
        DateTime LastModifiedTime { get; }
        string ExternalNumber { get; }
        IDictionary<string, string> ExternalData { get; }
        IEnumerable<ICustomer> Customers { get; }
    }
}
