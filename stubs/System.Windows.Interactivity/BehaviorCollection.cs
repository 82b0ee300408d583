// Stand-in for System.Windows.Interactivity.BehaviorCollection of the Blend SDK: the behaviors of
// one element; adding attaches, removing detaches.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var behavior in this)
                behavior.Detach();
            base.ClearItems();
        }
    }
}
