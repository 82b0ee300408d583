/*
 * Final combo step that holds a settable hierarchical text view of the chosen products.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboSummarizeStepModel : IComboBuilderStepModel
	{
		string ProductListHierarchicalStringView { get; set; }
	}
}
