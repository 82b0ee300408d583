/*
 * Hands out status bar items and publishes the states of all registered items, in registration
 * order, whenever one changes or is removed. Each item reports back through FireChanges and
 * RemoveItem, which rebuild the list under the service lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Messages
{
    internal sealed class StatusBarService : ServiceBase, IStatusBarService
    {
        private const double MinWidthRate = 0.2;
        private const double MaxWidthRate = 4;
        private const int DefaultWidthPx = 50;
        private readonly BehaviorSubject<IReadOnlyCollection<StatusBarItemState>> changes =
            new BehaviorSubject<IReadOnlyCollection<StatusBarItemState>>(Array.Empty<StatusBarItemState>());
        private readonly List<IStatusBarItem> items = new List<IStatusBarItem>();
        private readonly object syncObj = new object();

        public StatusBarService(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        public IObservable<IReadOnlyCollection<StatusBarItemState>> Changes => changes.ObserveOn(System.Reactive.Concurrency.ThreadPoolScheduler.Instance);

        public IStatusBarItem RegisterStatusBar(byte rank = Byte.MaxValue, double widthRate = 1)
        {
            // widthRate is clamped to [0.2, 4] and multiplied by 50 px: 0.1 gives 10 px, 1.5 gives
            // 75 px and 5 gives 200 px.
            var widthRateCorrect = widthRate < MinWidthRate ? MinWidthRate : widthRate > MaxWidthRate ? MaxWidthRate : widthRate;
            var widthPx = DefaultWidthPx * widthRateCorrect;
            Log.Debug($"Status bar item registered: rank '{rank}', widthPx '{widthPx}'.");
            var item = new StatusBarItem(rank, widthPx, FireChanges, RemoveItem);
            lock (syncObj)
                items.Add(item);

            return item;
        }

        /// <summary>
        /// Не блокирует, если присутствуют подписчики Changes!
        /// </summary>
        private void FireChanges()
        {
            lock (syncObj)
                changes.OnNext(items.Select(i => i.State).ToList());
        }

        private void RemoveItem(IStatusBarItem item)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            lock (syncObj)
            {
                // Removal publishes the shorter list; the lock is reentrant, so FireChanges taking
                // it again while it is held does not block.
                if (items.Remove(item))
                    FireChanges();
                else
                    Log.Warn($"No status bar item to remove: '{item.State.Status}'.");
            }
        }
    }
}
