using System;
using System.Collections.Generic;

namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Bill as XSLT cheque templates see it.</summary>
    public interface IBill
    {
        IChequeSettings Settings { get; }
        IChequeExtensions Extensions { get; }
        string SectionName { get; }
        int TableNumber { get; }
        string WaiterName { get; }
        int OrderNumber { get; }
        DateTime OrderOpenTime { get; }
        IEnumerable<string> GuestCardsInfo { get; }
        IEnumerable<IGuest> Guests { get; }
        decimal FullSum { get; }
        decimal SubTotal { get; }
        decimal TotalWithoutDiscounts { get; }
        decimal Prepay { get; }
        decimal VatSum { get; }
        decimal Total { get; }
        IEnumerable<IDiscountIncrease> CategorizedDiscountsAndIncreases { get; }
        IEnumerable<IDiscountIncrease> NonCategorizedDiscountsAndIncreases { get; }
        bool IsAdditionalServiceCheque { get; }
        IAdditionalService AdditionalServiceInfo { get; }
        IEnumerable<IVatItem> Vats { get; }
        IEnumerable<IDiscountMarketingCampaign> DiscountMarketingCampaigns { get; }
    }
}
