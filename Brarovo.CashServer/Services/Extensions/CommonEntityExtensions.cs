/*
 * Persists a single common entity by wrapping it in a one-element array for the CommonEntities
 * service.
 */
using System;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services.Extensions
{
    public static class CommonEntityExtensions
    {
        public static void Save(this ICommonEntity entity)
        {
            if (entity == null)
                throw new ArgumentNullException("entity");

            ServiceFactory.Instance.CommonEntities.Save(new[] { entity });
        }
    }
}
