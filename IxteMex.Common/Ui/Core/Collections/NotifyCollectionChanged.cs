using System.Collections.Specialized;

namespace IxteMex.Common.Ui.Core.Collections
{
    /// <summary>
    /// Shared collection-change arguments; a Reset carries no items, so one instance serves every
    /// collection.
    /// </summary>
    public static class NotifyCollectionChanged
    {
        public static readonly NotifyCollectionChangedEventArgs Reset = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
    }
}
