/*
 * Combo step that shows the chosen products as one hierarchical text.
 */
namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    public interface IComboSummarizeStepModel : IComboBuilderStepModel
    {
        string ProductListHierarchicalStringView { get; set; }
    }
}
