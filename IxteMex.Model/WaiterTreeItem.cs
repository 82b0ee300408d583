/*
 * Tree node whose children are the waiters in the model's VisibleWaiters, wrapped in a read-only
 * up-casting collection over that list.
 */
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	/// <summary>
	/// Представляет группу видимых сотрудников.
	/// </summary>
	internal sealed class WaiterTreeItem : WaiterTreeItemBase
	{
		public WaiterTreeItem(IAllWaitersModel allWaiters) : base(ReadOnlyUpCastingObservableCollection<IWaiterItem, IWaiterModel>.Create(allWaiters.VisibleWaiters))
		{
		}
	}
}
