/*
 * Holds one main cooking-place section and a read-only list of additional sections; both setters
 * are private, so only code inside this partial class can assign them.
 */
using Brarovo.CashServer.Services.Data;
using System.Collections.Generic;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    internal sealed partial class CookingPlaceTypeSettings : ICookingPlaceTypeSettings
    {
        private CookingPlaceTypeSettings()
        {
        }

        public IRestaurantSection CookingPlace { get; private set; }
        public IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces { get; private set; }
    }
}
