/*
 * Holds a kitchen workload in minutes and a cook count for one cooking place type, all fixed at
 * construction. It converts itself into the data-layer workload object.
 */
using Brarovo.Data;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    ///  Класс, отображающий несоблюдение коэффициента загруженности кухни
    /// </summary>
    [CashServerDataClass]
    public sealed class KitchenWorkload : IKitchenWorkload, IRmsCompatible<Brarovo.Data.KitchenWorkload>
    {
        private readonly ICookingPlaceType cookingPlaceType;
        private readonly int cookCount;
        private readonly int kitchenWorkloadInMinutes;

        /// <summary>
        /// The parameters come in the order type, minutes, count, which differs from the field
        /// declaration order. The values are stored without checks.
        /// </summary>
        public KitchenWorkload(ICookingPlaceType cookingPlaceType, int kitchenWorkloadInMinutes, int cookCount)
        {
            this.cookingPlaceType = cookingPlaceType;
            this.kitchenWorkloadInMinutes = kitchenWorkloadInMinutes;
            this.cookCount = cookCount;
        }

        /// <summary>
        /// Тип места приготовления
        /// </summary>
        public ICookingPlaceType CookingPlaceType
        {
            get
            {
                return cookingPlaceType;
            }
        }

        /// <summary>
        /// Кол-во повышений приготовления сверх нормы
        /// </summary>
        public int CookCount
        {
            get
            {
                return cookCount;
            }
        }

        public int KitchenWorkloadInMinutes
        {
            get
            {
                return kitchenWorkloadInMinutes;
            }
        }

        public Brarovo.Data.KitchenWorkload ConvertTo()
        {
            // The cooking place type is cast to the concrete CookingPlaceType class before it is
            // converted. An instance built with any other ICookingPlaceType implementation
            // therefore throws InvalidCastException here.
            return new Brarovo.Data.KitchenWorkload(((CookingPlaceType)CookingPlaceType).ConvertTo(), KitchenWorkloadInMinutes, CookCount);
        }
    }
}
