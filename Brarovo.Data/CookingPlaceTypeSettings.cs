/*
 * Holds one required main cooking place plus a set of extra ones. The main one is guarded against
 * null in its setter, and the extras are edited in place through the set.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CookingPlaceTypeSettings")]
    public class CookingPlaceTypeSettings
    {
        [NotNullField]
        private RestaurantSection cookingPlace;
        /// <summary>
        /// A HashSet keeps a section only once, judged by its Equals and GetHashCode, so adding the
        /// same section twice leaves one entry.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly HashSet<RestaurantSection> additionalCookingPlaces = new HashSet<RestaurantSection>();

        protected CookingPlaceTypeSettings()
        {
        }

        public CookingPlaceTypeSettings(RestaurantSection cookingPlace)
        {
            this.cookingPlace = cookingPlace;
        }

        public RestaurantSection CookingPlace
        {
            get { return cookingPlace; }
            // Throws ArgumentNullException on null and leaves the previous value in place.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                cookingPlace = value;
            }
        }

        public HashSet<RestaurantSection> AdditionalCookingPlaces
        {
            get { return additionalCookingPlaces; }
        }
    }
}
