namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>State of an order.</summary>
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted,
        Temporary,
        Deferred
    }
}
