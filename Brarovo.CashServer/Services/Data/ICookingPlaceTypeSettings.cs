/*
 * Pairs one main cooking-place section with a read-only list of additional sections.
 */
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data
{
    public interface ICookingPlaceTypeSettings
    {
        IRestaurantSection CookingPlace { get; }

        IReadOnlyList<IRestaurantSection> AdditionalCookingPlaces { get; }
    }
}
