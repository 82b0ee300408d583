namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Order as report templates see it.</summary>
    public interface IOrder
    {
        int Number { get; }
    }
}
