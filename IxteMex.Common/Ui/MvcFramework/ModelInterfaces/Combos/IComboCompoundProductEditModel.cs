/*
 * Combo group for a compound product, adding its compound order item builder and a settable edit
 * model for that compound item.
 */
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CompoundOrderItems;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Combos
{
	public interface IComboCompoundProductEditModel : IBaseComboProductEditModel
	{
		ICompoundOrderItemBuilder ProductBuilder { get; }
		ICompoundOrderItemEditModel CompoundEditModel { get; set; }
	}
}
