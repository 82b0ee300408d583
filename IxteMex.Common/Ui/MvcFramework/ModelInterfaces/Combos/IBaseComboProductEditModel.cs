/*
 * Combo group that edits one product: the product, its model, a read-only flag, and ValidateGroup,
 * which returns a string.
 */
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IBaseComboProductEditModel : IComboGroupModel
	{
		IProduct Product { get; }
		IProductModel ProductModel { get; }
		bool IsReadOnly { get; }

		string ValidateGroup();
	}
}
