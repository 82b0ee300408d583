/*
 * A single status bar entry: it keeps its latest text and problem flag as an immutable State and
 * notifies its owner through callbacks on change and on disposal.
 */
using System;
using log4net;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Messages
{
    internal sealed class StatusBarItem : IStatusBarItem
    {
        private readonly byte rank;
        private readonly object syncObj = new object();
        /// <summary>
        /// Null doubles as the disposed flag, so later ChangeStatus and Dispose calls do nothing.
        /// </summary>
        private Action<IStatusBarItem> disposeCallback;
        private readonly Action changeCallback;
        private readonly double widthPx;

        private ILog Log { get { return LogFactory.Instance.GetLogger(GetType()); } }

        public StatusBarItem(byte rank, double widthPx, Action changeCallback, Action<IStatusBarItem> disposeCallback)
        {
            this.rank = rank;
            this.widthPx = widthPx;
            this.changeCallback = changeCallback;
            this.disposeCallback = disposeCallback;
        }

        /// <summary>
        /// Null until the first ChangeStatus call.
        /// </summary>
        public StatusBarItemState State { get; private set; }

        public void ChangeStatus(string newText, bool hasProblem = false)
        {
            lock (syncObj)
            {
                if (disposeCallback == null)
                    return;

                // Same text and flag: no new State and no change callback.
                if (State != null && State.Status == newText && State.HasProblem == hasProblem)
                    return;

                Log.Debug($"Status bar item edited: status '{newText}', hasProblem '{hasProblem}'.");
                State = new StatusBarItemState(newText, hasProblem, rank, widthPx);
                // The callback runs while this item's lock is held.
                changeCallback();
            }
        }

        public void Dispose()
        {
            lock (syncObj)
            {
                if (disposeCallback == null)
                    return;

                disposeCallback(this);
                disposeCallback = null;
            }
        }
    }
}
