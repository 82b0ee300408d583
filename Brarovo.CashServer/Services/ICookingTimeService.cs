/*
 * Defines a cooking-time contract: a peak-time check, plus CookingTimeInfo available both as a
 * pushed observable stream and as a readable current value.
 */
using System;
using Brarovo.CashServer.Services.Core;
using Brarovo.Common;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    public interface ICookingTimeService : IInitable, IDisposable
    {
        bool IsTimePeakNow();
    
        IObservable<CookingTimeInfo> CurrentCookingTimeInfoObservable { get; }

        CookingTimeInfo CurrentCookingTimeInfo { get; }
    }
}
