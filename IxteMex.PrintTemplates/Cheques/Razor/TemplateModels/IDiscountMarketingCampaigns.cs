using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Marketing campaigns that gave discounts to an order, and their total.</summary>
    public interface IDiscountMarketingCampaigns {
        decimal TotalDiscount { get; }
        IEnumerable<IDiscountMarketingCampaign> Campaigns { get; }
    }
}
