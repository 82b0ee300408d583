using IxteMex.Common.Ui.Core.Collections;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// An entry of the waiters list: a waiter or a slot group.
    /// </summary>
    public interface IWaiterItem : ITreeItem<IWaiterItem>
    {
    }
}
