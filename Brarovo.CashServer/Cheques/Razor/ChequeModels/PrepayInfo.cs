/*
 * Immutable template model for one prepayment: its sum, wrapped payment type, comment and optional
 * currency details. PrepayCheque builds one of these for each prepay tuple.
 */
namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using System;
using IChequeCommonInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IChequeCommonInfo;
using ICurrencyInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICurrencyInfo;
using IOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder;
using IPrepayCheque = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IPrepayCheque;
using IPrepayInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IPrepayInfo;
using IPaymentType = IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentType;

public sealed class PrepayInfo: IPrepayInfo
{
    public PrepayInfo(decimal sum, IPaymentType paymentType, string comment, ICurrencyInfo currencyInfo)
    {
        // Only the payment type is required. The comment and currency info may be null, and the
        // sum is stored as given, including zero or negative values.
        if(paymentType == null)
            throw new ArgumentNullException(nameof(paymentType));

        this.Sum = sum;
        this.PaymentType = paymentType;
        this.Comment = comment;
        this.CurrencyInfo = currencyInfo;
    }

    public decimal Sum { get; }

    public IPaymentType PaymentType { get; }

    public string Comment { get; }

    public ICurrencyInfo CurrencyInfo { get; }
}
}
