/*
 * Decides whether a point of sale is the one chosen for its group's main terminal. Several
 * conditions lead to false: the point of sale has no register, it does not belong to exactly one
 * group, or that group has no main terminal. Otherwise it must win the ranking among local points
 * of sale tied to that terminal.
 */
using System;
using System.Linq;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Api.Extensions
{
    public static class PointOfSaleExtensions
    {
        private static IServiceFactory Services => ServiceFactory.Instance;

        /// <summary>
        /// Checks if point of sale is related with main terminal or not
        /// </summary>
        /// <returns>true if it is related, otherwise - false</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="pointOfSale"/> is null</exception>
        public static bool IsPointOfSaleRelatesToMainTerminal(this IPointOfSale pointOfSale)
        {
            if (pointOfSale == null)
            {
                throw new ArgumentNullException(nameof(pointOfSale));
            }

            // A point of sale without a cash register cannot relate to any terminal.
            if (pointOfSale.CashRegister == null)
            {
                return false;
            }

            var groups = Services.ServerEntities.GetAllNotDeleted<IGroup>(
                i => i.PointsOfSale.Any(p => p.Id == pointOfSale.Id));
            // The point of sale must belong to exactly one non-deleted group; being in no group or
            // in several gives false.
            if (groups.IsEmpty() || groups.Count > 1)
            {
                return false;
            }

            var group = groups.Single();
            var mainTerminal = group.MainTerminal;
            if (mainTerminal == null)
            {
                return false;
            }

            // Candidates are local points of sale whose register has the main terminal's agent.
            // The default one wins, then the first by name, then the first by id, and only the
            // winner counts as related.
            var targetPos = Services.LocalDevices.PointsOfSale
                .Where(i => i.CashRegister != null && i.CashRegister.AgentId == mainTerminal.AgentId)
                .OrderByDescending(i => i.IsDefault)
                .ThenBy(i => i.Name)
                .ThenBy(i => i.Id)
                .FirstOrDefault();

            // Returns false when there is no candidate at all.
            return targetPos?.Id.Equals(pointOfSale.Id) == true;
        }
    }
}
