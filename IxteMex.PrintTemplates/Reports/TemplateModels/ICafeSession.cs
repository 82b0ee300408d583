using System;
using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Cafe session as report templates see it.</summary>
    public interface ICafeSession
    {
        int Number { get; }
        DateTime OpenTime { get; }
        int CashRegisterSessionNumber { get; }
        decimal StartCash { get; }
        decimal CalculatedBookCash { get; }
        decimal GetPayInCorrectionSum { get; }
        decimal GetPayOutCorrectionSum { get; }
        IEnumerable<IOrder> ClosedOrders { get; }
        IEnumerable<IOrder> StornedOrders { get; }
        IEnumerable<IRecalculateInfo> Recalculations { get; }
    }
}
