/*
 * Tracks registered status bar items and publishes lists of their states. Each item gets
 * FireChanges as its change callback and RemoveItem as its dispose callback. A status change or a
 * removal therefore publishes a fresh list built under the lock. Subscribers receive lists on the
 * thread pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Helpers;

namespace Brarovo.CashServer.Services
{
    internal sealed class StatusBarService : ServiceBase, IStatusBarService
    {
        private const double MinWidthRate = 0.2;
        private const double MaxWidthRate = 4;
        private const int DefaultWidthPx = 50;

        /// <summary>
        /// BehaviorSubject replays the latest list to new subscribers. Before any change, that list
        /// is an empty array.
        /// </summary>
        private readonly BehaviorSubject<IReadOnlyCollection<StatusBarItemState>> changes = new BehaviorSubject<IReadOnlyCollection<StatusBarItemState>>(Array.Empty<StatusBarItemState>());
        private readonly List<IStatusBarItem> items = new List<IStatusBarItem>();
        private readonly object syncObj = new object();

        public StatusBarService()
            : base(null)
        {
        }

        /// <summary>
        /// Every read of the property wraps the subject in a new ThreadPool-observed sequence.
        /// </summary>
        public IObservable<IReadOnlyCollection<StatusBarItemState>> Changes => changes.ObserveOn(System.Reactive.Concurrency.ThreadPoolScheduler.Instance);

        public IStatusBarItem RegisterStatusBar(byte rank = 255, double widthRate = 1)
        {
            Log.DebugFormat("New Status Bar Item registering. Rank '{0}'", rank);

            // The rate is clamped to [0.2, 4] and then multiplied by 50 px. For example, a rate of
            // 10 gives 200 px, 0.05 gives 10 px and 1 gives 50 px.
            var widthPx = DefaultWidthPx * (widthRate < MinWidthRate
                ? MinWidthRate
                : (widthRate > MaxWidthRate ? MaxWidthRate : widthRate));

            var newItem = new StatusBarItem(rank, widthPx, FireChanges, RemoveItem);

            // Registering does not publish; the first ChangeStatus of the new item does.
            lock (syncObj)
                items.Add(newItem);

            return newItem;
        }

        private void FireChanges()
        {
            lock (syncObj)
                changes.OnNext(items.Select(i => i.State).ToList());
        }

        private void RemoveItem(IStatusBarItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");

            // RemoveItem holds the lock while FireChanges locks again. Monitor locks are
            // re-entrant, so this does not deadlock.
            lock (syncObj)
            {
                if (!items.Contains(item))
                {
                    Log.WarnFormat("No status Item to remove: '{0}'", item.State.Status);
                    return;
                }

                items.Remove(item);
                FireChanges();
            }
        }
    }
}
