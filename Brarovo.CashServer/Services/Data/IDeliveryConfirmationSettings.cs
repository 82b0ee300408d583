/*
 * Holds whether delivery confirmation is enabled and how long the allowed confirmation interval
 * lasts.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    public interface IDeliveryConfirmationSettings : IServerEntity
    {
        bool IsConfirmationEnabled { get; }

        TimeSpan ConfirmAllowedIntervalDuration { get; }
    }
}
