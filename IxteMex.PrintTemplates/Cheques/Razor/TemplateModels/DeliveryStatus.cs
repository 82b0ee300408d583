namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>State of a delivery.</summary>
    public enum DeliveryStatus {
        Wait,
        CookingBegan,
        CookingFinished,
        PostProc,
        Order,
        Delivered,
        Confirmed
    }
}
