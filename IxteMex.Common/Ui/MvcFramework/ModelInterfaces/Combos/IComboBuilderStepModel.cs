/*
 * Combo builder step with a settable filter search string and a flag that says whether that string
 * is required.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboBuilderStepModel
	{
		string FilterSearchString { get; set; }
		bool IsFilterSearchRequired { get; }
	}
}
