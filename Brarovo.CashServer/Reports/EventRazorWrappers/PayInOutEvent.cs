/*
 * Turns a pay-in or pay-out event into a template model whose values are all read once, in the
 * constructor. Account, type, cashier and counteragent are wrapped through the given WrapContext
 * with null-safe wrapping. Auth data gets its own wrapper, and the transaction type is converted
 * by EnumConverters.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;
using IxteMex.PrintTemplates.Reports.TemplateModels;
using IxteMex.PrintTemplates.RmsEntityWrappers;
using IPayInOutEvent = IxteMex.PrintTemplates.Reports.TemplateModels.IPayInOutEvent;
using IAccount = IxteMex.PrintTemplates.RmsEntityWrappers.IAccount;
using IAuthData = IxteMex.PrintTemplates.RmsEntityWrappers.IAuthData;
using IPayInOutType = IxteMex.PrintTemplates.RmsEntityWrappers.IPayInOutType;
using IUser = IxteMex.PrintTemplates.RmsEntityWrappers.IUser;

namespace Brarovo.CashServer.Reports.EventRazorWrappers
{
    internal sealed class PayInOutEvent : IPayInOutEvent
    {
        public PayInOutEvent(Brarovo.CashServer.Services.Data.IPayInOutEvent payInOutEvent, WrapContext wrapContext)
        {
            Date = payInOutEvent.Date;
            Account = wrapContext.NullSafeWrapOrGetWrapped(payInOutEvent.Account);
            Comment = payInOutEvent.Comment;
            PayInOutType = wrapContext.NullSafeWrapOrGetWrapped(payInOutEvent.PayInOutType);
            PaymentSum = payInOutEvent.PaymentSum;
            // A null Auth stays null instead of being wrapped.
            Auth = payInOutEvent.Auth == null ? null : new AuthData(payInOutEvent.Auth, wrapContext);
            // The source Cashier is exposed to templates under the name User.
            User = wrapContext.NullSafeWrapOrGetWrapped(payInOutEvent.Cashier);
            CounterAgent = wrapContext.NullSafeWrapOrGetWrapped(payInOutEvent.Counteragent);
            TransactionType = EnumConverters.Convert(payInOutEvent.Type);
            IsWaiterDebt = payInOutEvent.IsWaiterDebt;
            OrderId = payInOutEvent.OrderId;
            // Compares the raw event type, not the wrapped PayInOutType, against the courier
            // change pay-out type from the cafe setup's waiter debt settings. The setting is read
            // at construction.
            IsPayOutForCourierChange = payInOutEvent.PayInOutType ==
                                       ServiceFactory.Instance.Config.CafeSetup.Instance.WaiterDebtSettings.PayOutForCourierChange;
            Name = payInOutEvent.Name;
        }

        public System.DateTime Date { get; }
        public IAccount Account { get; }
        public string Comment { get; }
        public IPayInOutType PayInOutType { get; }
        public decimal PaymentSum { get; }
        public IAuthData Auth { get; }
        public IUser User { get; }
        public IUser CounterAgent { get; }
        public PayInOutTransactionType TransactionType { get; }
        public bool IsWaiterDebt { get; }
        public System.Guid? OrderId { get; }
        public bool IsPayOutForCourierChange { get; }
        public string Name { get; }
    }
}
