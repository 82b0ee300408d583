using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Settings of the products that are added to an order automatically.
    /// </summary>
    public interface IAutoAdditionSettings : IServerEntity, Brarovo.Common.Interfaces.IAutoAdditionSettings
    {
        /// <summary>
        /// Products that the settings add automatically.
        /// </summary>
        IEnumerable<Guid> AutoAdditionProductIds { get; }
    }
}
