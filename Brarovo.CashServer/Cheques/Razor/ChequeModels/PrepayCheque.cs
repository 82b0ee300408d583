/*
 * Builds the print-template model for a prepayment cheque, or its return, from a backend order and
 * a non-empty list of prepayments. Create checks its arguments, makes one ConvertContext and uses
 * it to convert the common and cash cheque data. The private constructor reuses that context to
 * convert the order and to wrap each payment type and currency. Each prepay tuple becomes a
 * PrepayInfo. The top-level Sum, PaymentType, Comment and CurrencyInfo repeat the first prepay.
 */
namespace Brarovo.CashServer.Cheques.Razor.ChequeModels
{
    using IxteMex.PrintTemplates.Cheques.Razor.TemplateModels;
    using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using System;
using System.Collections.Generic;
using System.Linq;
using IChequeCommonInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IChequeCommonInfo;
using ICurrencyInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ICurrencyInfo;
using IOrder = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IOrder;
using IPrepayCheque = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IPrepayCheque;
using IPrepayInfo = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.IPrepayInfo;
using IProduct = IxteMex.PrintTemplates.RmsEntityWrappers.IProduct;
using ITemplateRootModel = IxteMex.PrintTemplates.Cheques.Razor.TemplateModels.ITemplateRootModel;

sealed class PrepayCheque: CashChequeBase, IPrepayCheque, ITemplateRootModel
{
    private PrepayCheque(ConvertContext context, IChequeCommonInfo commonInfo, ICashChequeInfo chequeInfo, bool isReturn, 
        IBaseOrder order, IReadOnlyCollection<(decimal sum, IPaymentType paymentType, CurrencyInfo currencyInfo, string comment )> prepays):
        base(commonInfo, chequeInfo)
    {
        this.IsReturn = isReturn;
        this.Order = context.ConvertOrGetConverted(order);
        // A null currencyInfo stays null in the PrepayInfo. Otherwise its currency is wrapped, and
        // its rate and sum are copied into a data-model CurrencyInfo.
        this.Prepays = prepays.Select(prepay => new PrepayInfo(prepay.sum, context.WrapContext.WrapOrGetWrapped(prepay.paymentType),
            prepay.comment, prepay.currencyInfo != null ? new Brarovo.CashServer.Cheques.Razor.DataModels.CurrencyInfo(context.WrapContext.WrapOrGetWrapped(prepay.currencyInfo.Currency), prepay.currencyInfo.Rate, prepay.currencyInfo.Sum) : null)).ToList();

        // First() depends on Create rejecting an empty prepay collection. The order of the
        // collection decides which prepay these properties show.
        var first = Prepays.First();
        this.Sum = first.Sum;
        this.PaymentType = first.PaymentType;
        this.Comment = first.Comment;
        this.CurrencyInfo = first.CurrencyInfo;
    }

    public bool IsReturn { get; }

    public IOrder Order { get; }

    public IEnumerable<IPrepayInfo> Prepays { get; }


    public decimal Sum { get; }

    public IxteMex.PrintTemplates.RmsEntityWrappers.IPaymentType PaymentType { get; }

    public string Comment { get; }

    public ICurrencyInfo CurrencyInfo { get; }

    internal static IPrepayCheque Create(ChequeCommonData chequeCommonData, CashChequeData cashChequeData, bool isReturn,
        IBaseOrder order, IReadOnlyCollection<(decimal sum, IPaymentType paymentType, CurrencyInfo currencyInfo, string comment)> prepays)
    {
        if(chequeCommonData == null)
            throw new ArgumentNullException(nameof(chequeCommonData));
        if(cashChequeData == null)
            throw new ArgumentNullException(nameof(cashChequeData));
        if(order == null)
            throw new ArgumentNullException(nameof(order));
        if(prepays == null)
            throw new ArgumentNullException(nameof(prepays));
        // The collection is rejected here because the constructor reads its first element.
        if(prepays.Count == 0)
            throw new ArgumentException("Prepays collection must be non-empty.", nameof (prepays));

        var context = new ConvertContext();

        return new PrepayCheque(context, context.Convert(chequeCommonData), context.Convert(cashChequeData), isReturn, order, prepays);
    }

}
}
