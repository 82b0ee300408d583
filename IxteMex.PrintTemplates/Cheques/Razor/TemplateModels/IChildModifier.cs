using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Child modifier as print templates see it.</summary>
    public interface IChildModifier {
        int MinimumAmount { get; }
        int MaximumAmount { get; }
        IProduct Product { get; }
        IRestaurantSection CookingPlace { get; }
        int DefaultAmount { get; }
        bool AmountIndependentOfParentAmount { get; }
        bool IsCommonModifier { get; }
        bool HideIfDefaultAmount { get; }
    }
}
