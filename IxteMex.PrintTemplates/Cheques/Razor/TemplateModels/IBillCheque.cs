using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Bill cheque as print templates see it.</summary>
    public interface IBillCheque : IChequeBase {
        int RepeatBillNumber { get; }
        IOrder Order { get; }
        IBillChequeExtensions Extensions { get; }
        IAdditionalServiceChequeInfo AdditionalServiceChequeInfo { get; }
        IDiscountMarketingCampaigns DiscountMarketingCampaigns { get; }
        ICashRegisterInfo DefaultCashRegister { get; }
    }
}
