using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Simple modifier as print templates see it.</summary>
    public interface ISimpleModifier {
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        IProduct Product { get; }
        IRestaurantSection CookingPlace { get; }
        int DefaultAmount { get; }
        bool AmountIndependentOfParentAmount { get; }
        bool IsCommonModifier { get; }
    }
}
