using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>One marketing campaign applied to an order.</summary>
    public interface IDiscountMarketingCampaign {
        string Name { get; }
        decimal TotalDiscount { get; }
        string BillComment { get; }
        IEnumerable<IDiscountMarketingCampaignOperation> Operations { get; }
    }
}
