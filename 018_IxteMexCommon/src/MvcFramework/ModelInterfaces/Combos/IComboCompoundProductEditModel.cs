/*
 * Combo group entry for a product with a recipe: the compound item builder being set up, and an
 * edit model for its components that the caller can replace.
 */
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.CompoundOrderItems;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Combos
{
    public interface IComboCompoundProductEditModel : IBaseComboProductEditModel
    {
        /// <summary>
        /// Блюдо c рецептом, которое необходимо настроить
        /// </summary>
        ICompoundOrderItemBuilder ProductBuilder { get; }

        ICompoundOrderItemEditModel CompoundEditModel { get; set; }
    }
}
