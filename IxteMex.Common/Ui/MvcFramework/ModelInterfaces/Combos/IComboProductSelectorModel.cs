/*
 * Combo group that offers candidate products with an additional cost, and keeps a reference to the
 * previous product edit model.
 */
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboProductSelectorModel : IComboGroupModel
	{
		IReadOnlyObservableCollection<IProductWithAdditionalCost> CandidateProducts { get; }
		IBaseComboProductEditModel PreviousItem { get; }
	}
}
