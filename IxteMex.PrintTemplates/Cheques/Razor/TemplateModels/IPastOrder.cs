using System;
using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Past order as print templates see it.</summary>
    public interface IPastOrder {
        int Number { get; }
        DateTime OpenTime { get; }
        DateTime CloseTime { get; }
        int TableNumber { get; }
        int? FiscalChequeNumber { get; }
        IDictionary<string, string> PublicExternalData { get; }
        IEnumerable<int> FiscalChequeNumbers { get; }
        IEnumerable<string> FiscalChequeNumbersString { get; }
        IEnumerable<IPastOrderItem> Items { get; }
        IEnumerable<IPastOrderItem> ItemsDeletedWithoutWriteoff { get; }
        IEnumerable<IPastOrderItem> ItemsDeletedWithWriteoff { get; }
        IEnumerable<IPastOrderPaymentItem> Payments { get; }
        IEnumerable<IPastOrderPaymentItem> Donations { get; }
    }
}
