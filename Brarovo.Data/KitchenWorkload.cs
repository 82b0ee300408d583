/*
 * Describes the workload for one CookingPlaceType as a number of minutes and a count of cooks.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("KitchenWorkload")]
    public class KitchenWorkload
    {
        private CookingPlaceType cookingPlaceType;

        private int kitchenWorkloadInMinutes;

        private int cookCount;

        /// <summary>
        /// Leaves the cooking place type at its default value and both numbers at zero.
        /// </summary>
        public KitchenWorkload()
        {
        }

        /// <summary>
        /// Copies all three values without checks, so zero cooks and zero minutes are both
        /// accepted.
        /// </summary>
        public KitchenWorkload(CookingPlaceType cookingPlaceType, int kitchenWorkloadInMinutes, int cookCount)
        {
            this.cookingPlaceType = cookingPlaceType;
            this.kitchenWorkloadInMinutes = kitchenWorkloadInMinutes;
            this.cookCount = cookCount;
        }

        public CookingPlaceType CookingPlaceType
        {
            get { return cookingPlaceType; }
            set { cookingPlaceType = value; }
        }

        public int KitchenWorkloadInMinutes
        {
            get { return kitchenWorkloadInMinutes; }
            set { kitchenWorkloadInMinutes = value; }
        }

        public int CookCount
        {
            get { return cookCount; }
            set { cookCount = value; }
        }
    }
}
