/*
 * One status bar entry owned by a service through two callbacks. ChangeStatus swaps in a new
 * immutable state and calls changeCallback only when the text or problem flag differ. Dispose
 * calls disposeCallback once. After that, ChangeStatus does nothing.
 */
using System;
using System.Reactive.Subjects;

namespace Brarovo.CashServer.Services
{
    internal sealed class StatusBarItem : IStatusBarItem
    {
        private readonly byte rank;
        private readonly double widthPx;
        private readonly object syncObj = new object();

        /// <summary>
        /// Set to null by Dispose, so a null value marks the item as disposed.
        /// </summary>
        private Action<IStatusBarItem> disposeCallback;
        private readonly Action changeCallback;

        public StatusBarItem(byte rank, double widthPx, Action changeCallback, Action<IStatusBarItem> disposeCallback)
        {
            this.rank = rank;
            this.widthPx = widthPx;
            this.changeCallback = changeCallback;
            this.disposeCallback = disposeCallback;
        }

        /// <summary>
        /// Null until ChangeStatus first runs.
        /// </summary>
        public StatusBarItemState State { get; private set; }

        public void ChangeStatus(string newText, bool hasProblem = false)
        {
            lock (syncObj)
            {
                if (disposeCallback == null)
                    return;

                // An unchanged text and flag return early, so subscribers are not notified twice
                // for the same state.
                if (State != null && State.Status == newText && State.HasProblem == hasProblem)
                    return;

                // Rank and width are copied into each state, so consumers need only the state.
                State = new StatusBarItemState(newText, hasProblem, rank, widthPx);

                // Runs while this item's lock is held. The owner's callback takes its own lock
                // after this one, so locks are always taken item first, then owner.
                changeCallback();
            }
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                if (disposeCallback != null)
                {
                    // The callback runs before the field is cleared. A second Dispose therefore
                    // finds null and does nothing.
                    disposeCallback(this);
                    disposeCallback = null;
                }
            }
        }
    }
}
