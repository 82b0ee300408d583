/*
 * Holds the state of a nested disposable helper inside the price list service: a subscription
 * handle and a set of business-day start bounds stored as time spans.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Concurrency;

using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Localization;
using Brarovo.CashServer.Services.Notifications;
using Brarovo.Common;
using Brarovo.Framework.Attributes.JetBrains;

namespace Brarovo.CashServer.Services {
    internal sealed partial class PriceListService {
        private sealed partial class PeriodNotifications : IDisposable {
            private readonly IDisposable subscription;

            /// <summary>
            /// This field is not readonly, so the set of start bounds can be replaced after
            /// construction.
            /// </summary>
            private IReadOnlyCollection<TimeSpan> currentBusinessDayStartBounds;
        }
    }
}
