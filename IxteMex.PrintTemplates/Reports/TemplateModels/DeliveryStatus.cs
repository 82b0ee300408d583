namespace IxteMex.PrintTemplates.Reports.TemplateModels
{
    /// <summary>State of a delivery order.</summary>
    public enum DeliveryStatus
    {
        New,
        Waiting,
        Cooking,
        OnWay,
        Delivered,
        Closed,
        Cancelled
    }
}
