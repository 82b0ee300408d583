/*
 * Maps each time interval to the days of the week on which it applies, all read-only.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IDiscountPeriod : IServerEntity
    {
        IReadOnlyDictionary<ITimeInterval, IReadOnlyCollection<DayOfWeek>> Intervals { get; }
    }
}
