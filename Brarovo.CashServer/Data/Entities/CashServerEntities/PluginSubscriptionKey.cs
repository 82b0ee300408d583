/*
 * Record struct key pairing a notification name and agent id, compared by value.
 */
using System;
using System.Diagnostics.Contracts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    readonly record struct PluginSubscriptionKey(string NotificationName, Guid AgentId);
}
