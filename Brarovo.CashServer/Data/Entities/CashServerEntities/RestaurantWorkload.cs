/*
 * Captures a snapshot of restaurant load: one KitchenWorkload per cooking place type, which pairs
 * its queue length in minutes with its cook count, plus a peak-time flag. Instances are built
 * either from two dictionaries keyed by cooking place type or, in derived types, by copying
 * another IRestaurantWorkload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Данные о загруженности ресторана на указанный момент времени.
    /// </summary>
    [CashServerDataClass]
    public class RestaurantWorkload : IRestaurantWorkload
    {
        /// <summary>
        /// Модель загруженности кухни.
        /// </summary>
        private readonly IEnumerable<IKitchenWorkload> kitchenWorkload;

        /// <summary>
        /// Признак, что ресторан в пиковом времени.
        /// </summary>
        private readonly Boolean isTimePeak;

        public RestaurantWorkload(Dictionary<ICookingPlaceType, Int32> kitchenQueuesInMinutes, Dictionary<ICookingPlaceType, Int32> cooksByKitchens, Boolean isTimePeak)
        {
            if (kitchenQueuesInMinutes == null)
            {
                throw new ArgumentNullException(nameof(kitchenQueuesInMinutes));
            }

            if (cooksByKitchens == null)
            {
                throw new ArgumentNullException(nameof(cooksByKitchens));
            }

            // Entries follow the queue dictionary. Each of its keys must also be in
            // cooksByKitchens, or the indexer throws KeyNotFoundException; extra cook entries are
            // ignored. ToList runs the lookups at once, so that failure surfaces in the
            // constructor.
            this.kitchenWorkload = kitchenQueuesInMinutes
                .Select(queue =>
                {
                    var cooksCount = cooksByKitchens[queue.Key];
                    return new KitchenWorkload(queue.Key, queue.Value, cooksCount);
                }).ToList();

            this.isTimePeak = isTimePeak;
        }

        protected RestaurantWorkload(IRestaurantWorkload restaurantWorkload)
        {
            if (restaurantWorkload == null)
            {
                throw new ArgumentNullException(nameof(restaurantWorkload));
            }

            // Copies the source sequence into a new list, so later changes to the source
            // collection do not show up here.
            this.kitchenWorkload = restaurantWorkload.KitchenWorkload.ToList();
            this.isTimePeak = restaurantWorkload.IsTimePeak;
        }

        /// <summary>
        /// Признак, что ресторан в пиковом времени.
        /// </summary>
        public Boolean IsTimePeak
        {
            get { return isTimePeak; }
        }

        public IEnumerable<IKitchenWorkload> KitchenWorkload
        {
            get { return kitchenWorkload; }
        }
    }
}
