namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Combo of an order.</summary>
    public interface IOrderCombo {
        string Name { get; }
        int OrderRank { get; }
        decimal Price { get; }
        int Amount { get; }
    }
}
