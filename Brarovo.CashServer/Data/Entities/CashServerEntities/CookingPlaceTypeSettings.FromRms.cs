using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    internal sealed partial class CookingPlaceTypeSettings
    {
        /// <summary>
        /// Takes the settings from the office server's: the main and the extra cooking places are
        /// resolved to the sections registered for them.
        /// </summary>
        public CookingPlaceTypeSettings(Brarovo.Data.CookingPlaceTypeSettings source, IDeserializationContext cache)
        {
            CookingPlace = (IRestaurantSection)cache.GetBaseServerEntityFor<ServerEntity>(source.CookingPlace);
            AdditionalCookingPlaces = source.AdditionalCookingPlaces
                .Select(section => (IRestaurantSection)cache.GetBaseServerEntityFor<ServerEntity>(section))
                .ToList();
        }
    }
}
