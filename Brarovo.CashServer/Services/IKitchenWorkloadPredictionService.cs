/*
 * Declares a workload prediction that can exclude one order through a nullable id, and an int
 * value per cooking place type for a new order.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.Services
{
	public interface IKitchenWorkloadPredictionService
	{
		IRestaurantWorkload CalculateKitchenWorkloadPrediction(Guid? excludedOrderId);

        Dictionary<ICookingPlaceType, int> CalculateRemainingCookingTimeForNewOrder(IBaseOrder baseOrder);
	}
}
