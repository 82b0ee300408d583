using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Pay-in or pay-out of a cafe session.</summary>
    public interface IPayInOutEvent
    {
        DateTime Date { get; }
        IAccount Account { get; }
        string Comment { get; }
        IPayInOutType PayInOutType { get; }
        decimal PaymentSum { get; }
        IAuthData Auth { get; }
        IUser User { get; }
        IUser CounterAgent { get; }
        PayInOutTransactionType TransactionType { get; }
        bool IsWaiterDebt { get; }
        Guid? OrderId { get; }
        bool IsPayOutForCourierChange { get; }
        string Name { get; }
    }
}
