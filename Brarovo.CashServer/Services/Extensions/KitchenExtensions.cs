/*
 * Filters a kitchen order's external data down to the entries flagged public and returns them as a
 * plain key-to-data string dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;

namespace Brarovo.CashServer.Services.Extensions
{
  public static class KitchenExtensions
  {
    public static Dictionary<string, string> GetPublicExternalData(this IKitchenOrder order)
    {
      if (order == null)
        throw new ArgumentNullException("order");

      // Entries whose value is not public are dropped entirely, and each key keeps its original
      // name.
      return order.ExternalData
                  .Where(i => i.Value.IsPublic)
                  .ToDictionary(i => i.Key, i => i.Value.Data);
    }
  }
}
