/*
 * Read-only restaurant setup: legal name, session, kitchen and EGAIS settings, the table reserve
 * preparation time, a through-input flag, and custom course names keyed by integer.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    public interface ICafeSetupModel
    {
        string LegalName { get; }
        ICafeSessionSettings CafeSessionSettings { get; }
        TimeSpan ReserveTablePrepareTime { get; }
        IRestaurantKitchenSettings RestaurantKitchenSettings { get; }
        bool ThroughInputEnabled { get; }
        IEgaisSettings EgaisSettings { get; }
        IReadOnlyDictionary<int, string> CourseCustomNames { get; }
    }
}
