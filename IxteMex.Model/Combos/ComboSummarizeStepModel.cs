/*
 * Summary step of a combo, holding a hierarchical text view of the product list as a writable
 * dependency property. It is never read-only and never requires a search filter:
 * FilterSearchString always reads null and ignores anything assigned to it.
 */
using System.Windows;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos;

namespace IxteMex.Model.Combos
{
	internal sealed class ComboSummarizeStepModel :
		ModelBase<ComboSummarizeStepModel>,
		IComboSummarizeStepModel
	{
		public bool IsReadOnly => false;

	    public string FilterSearchString
	    {
		    get => null;
		    set { }
	    }

	    public bool IsFilterSearchRequired => false;

	    public static readonly DependencyProperty ProductListHierarchicalStringViewProperty =
			Register(o => o.ProductListHierarchicalStringView);

		public string ProductListHierarchicalStringView
		{
			get => (string)GetValue(ProductListHierarchicalStringViewProperty);
		    set => SetValue(ProductListHierarchicalStringViewProperty, value);
		}
	}
}
