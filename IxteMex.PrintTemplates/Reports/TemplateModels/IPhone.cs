namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>Phone number of a customer.</summary>
    public interface IPhone
    {
        string Number { get; }
        bool IsMain { get; }
    }
}
