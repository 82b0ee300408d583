namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Marketing campaign line of an XSLT bill; the bill gives none, so templates read no member of it.</summary>
    public interface IDiscountMarketingCampaign
    {
    }
}
