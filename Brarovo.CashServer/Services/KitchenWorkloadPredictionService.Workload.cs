using System;
using System.Linq;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services
{
    internal sealed partial class KitchenWorkloadPredictionService
    {
        /// <summary>
        /// The queue of every cooking place in minutes (the open orders' valid items, without the
        /// excluded order), the number of cooks on shift whose work place it is, and whether now is
        /// a peak time.
        /// </summary>
        public IRestaurantWorkload CalculateKitchenWorkloadPrediction(Guid? excludedOrderId)
        {
            var kitchenQueuesInMinutes = CalculateItemsRemainingCookingTime(
                GetAllValidForPredictionItems(GetAllValidForPredictionOrders(excludedOrderId)).ToList());
            var cooksOnShift = userService.GetAllPersonalSessionsUsers().ToList();
            var cooksByKitchens = kitchenQueuesInMinutes.Keys.ToDictionary(
                cookingPlaceType => cookingPlaceType,
                cookingPlaceType => cooksOnShift.Count(user => Equals(user.CookWorkPlace, cookingPlaceType)));
            return new RestaurantWorkload(kitchenQueuesInMinutes, cooksByKitchens, cookingTimeService.IsTimePeakNow());
        }
    }
}
