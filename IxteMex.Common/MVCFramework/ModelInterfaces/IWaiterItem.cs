namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// An entry of the waiters list: a waiter or a slot group.
    /// </summary>
    public interface IWaiterItem
    {
    }
}
