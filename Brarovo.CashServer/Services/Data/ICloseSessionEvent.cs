/*
 * Carries the totals recorded at session close: cash, card and credit sales, pay-ins, pay-outs,
 * order payments, write-offs and cash difference, with the responsible user.
 */
using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface ICloseSessionEvent : IBrarovoEvent, IEntity
    {
        decimal CashDiff { get; set; }
        /// <summary>
        /// CashRemain and CloseDate are nullable, so a missing value stays distinct from zero or a
        /// default date.
        /// </summary>
        decimal? CashRemain { get; set; }
        DateTime? CloseDate { get; set; }
        decimal PayIn { get; set; }
        decimal PayIncome { get; set; }
        decimal PayOrders { get; set; }
        decimal PayOut { get; set; }
        IUser ResponsibleUser { get; set; }
        decimal SalesCard { get; set; }
        decimal SalesCash { get; set; }
        decimal SalesCredit { get; set; }
        decimal SumWriteoffOrders { get; set; }
        string TaxpayerIdNumber { get; set; }
    }
}
