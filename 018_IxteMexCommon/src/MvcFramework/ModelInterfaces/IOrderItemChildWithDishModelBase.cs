/*
 * Base contract for a dish-bearing item that hangs under a parent with children. Parent gives the
 * upward link, and ChangeAmount is the only mutator declared here.
 */
using IxteMex.Common.Core.Collections;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	public interface IOrderItemChildWithDishModelBase
        : IOrderItemWithDishModelBase
        , ITreeItem<IOrderItemModel>
    {
        IOrderItemWithChildrenModelBase Parent { get; }
        
        /// <summary>
        /// Изменить кол-во.
        /// </summary>
		void ChangeAmount(decimal amount);
    }
}
