using System;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>A payment (or donation) of an order as print templates see it.</summary>
    public interface IPaymentItem {
        decimal Sum { get; }
        IPaymentType Type { get; }
        IDonationType DonationType { get; }
        bool IsPrepay { get; }
        bool IsProcessedAsDiscount { get; }
        bool IsPreliminary { get; }
        bool IsProcessedExternally { get; }
        PaymentItemStatus Status { get; }
        bool FailedToRemovePrepayOnStorno { get; }
        string Comment { get; }

        [Obsolete("Используйте ICreditPaymentItem.Counteragent")]
        IUser CreditCounteragent { get; }

        ICurrencyInfo CurrencyInfo { get; }
        Guid? GuestId { get; }
    }
}
