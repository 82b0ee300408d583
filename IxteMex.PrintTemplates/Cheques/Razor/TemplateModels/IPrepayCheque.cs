using System.Collections.Generic;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Prepay cheque as print templates see it.</summary>
    public interface IPrepayCheque : ICashChequeBase {
        bool IsReturn { get; }
        IOrder Order { get; }
        IEnumerable<IPrepayInfo> Prepays { get; }
        decimal Sum { get; }
        IPaymentType PaymentType { get; }
        string Comment { get; }
        ICurrencyInfo CurrencyInfo { get; }
    }
}
