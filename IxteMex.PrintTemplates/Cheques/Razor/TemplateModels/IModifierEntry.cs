using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>Modifier entry as print templates see it.</summary>
    public interface IModifierEntry : IOrderEntry {
        ISimpleModifier SimpleModifier { get; }
        IChildModifier ChildModifier { get; }
        ICookingPlaceType CookingPlaceType { get; }
        IRestaurantSection CookingPlace { get; }
        bool IsCommonModifier { get; }
    }
}
