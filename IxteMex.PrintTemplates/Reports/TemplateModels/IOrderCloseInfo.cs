namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Closing data of an order as report templates see it.</summary>
    public interface IOrderCloseInfo
    {
    }
}
