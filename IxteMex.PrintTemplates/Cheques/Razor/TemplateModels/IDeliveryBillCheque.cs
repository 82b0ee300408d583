using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Delivery bill cheque as print templates see it.</summary>
    public interface IDeliveryBillCheque : IChequeBase {
        IDelivery Delivery { get; }
        IBillChequeExtensions Extensions { get; }
        int RepeatDeliveryBillNumber { get; }
        bool IsPrintedBillActual { get; }
    }
}
