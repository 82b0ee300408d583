namespace IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels
{
    /// <summary>Delivery sticker order entry info as XSLT cheque templates see it.</summary>
    public interface IDeliveryStickerOrderEntryInfo
    {
        string Name { get; }
        decimal Amount { get; }
    }
}
