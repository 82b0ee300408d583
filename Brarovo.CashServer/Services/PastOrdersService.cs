/*
 * Fetches past orders from a remote past-orders service through factory-created method calls, each
 * run synchronously with a fresh DeserializationContext. The public searches first check their
 * close-time window with CheckCloseTimeForPastOrders and then pick a server method. When no search
 * key is given, the number and external-number searches fall back to querying the close-time
 * interval alone.
 */
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Brarovo.CashServer.Services
{
	internal sealed class PastOrdersService : ServiceBase, IPastOrdersServices
	{
		private readonly IServiceClientFactory serviceClientFactory;


		public PastOrdersService(
			IServiceClientFactory serviceClientFactory,
			IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
			this.serviceClientFactory = serviceClientFactory;
		}

		#region IPastOrdersServices members
		public PastOrder TryGetPastOrderById(Guid orderId, int? orderNumber = null)
		{
			var provider = serviceClientFactory.PastOrdersService.GetPastOrdersById(orderId);
            var pastOrders = ProviderCallSync(provider);

		    // With orderNumber null every returned order matches, so SingleOrDefault yields null
		    // for an empty result and throws if the server returns more than one order for the id.
		    return pastOrders.SingleOrDefault(po =>
		    {
		        if (orderNumber != null)
		            return po.Number == orderNumber;
		        return true;
		    });
		}

		public IEnumerable<ItemSaleEvent> TryGetStornedItemSaleEventsById(Guid itemSaleEventId)
		{
			try
			{
				var provider = serviceClientFactory.PastOrdersService.GetItemSaleEventsById(itemSaleEventId);

				return provider.CallSync(new DeserializationContext());
			}
			catch (BrarovoServiceException ex)
			{
				// The event id is logged with the exception, which is then rethrown unchanged, so
				// callers still see the failure.
				Log.Warn($"Failed to load storno item sale events for itemSaleEventId '{itemSaleEventId}'.", ex);
				throw;
			}
		}

		public ICollection<PastOrder> GetPastOrdersByPaymentSum(decimal minSum, decimal maxSum,
			DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			// Equal bounds pass, so an exact sum can be searched by giving it as both the minimum
			// and the maximum.
			if (minSum > maxSum)
			{
				throw new ArgumentOutOfRangeException("minSum", "minSum is greater than maxSum.");
			}

			CheckCloseTimeForPastOrders(minCloseTime, maxCloseTime);

			var provider = serviceClientFactory.PastOrdersService.GetPastOrdersByPaymentSum(minSum, maxSum,
				minCloseTime, maxCloseTime);
			
			return ProviderCallSync(provider);
		}

        public ICollection<PastOrder> GetPastOrdersByNumber(int? searchNumber,
            DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber = false)
		{
			CheckCloseTimeForPastOrders(minCloseTime, maxCloseTime);

		    // A null number means no number filter, so every order closed within the window is
		    // returned.
		    var provider = searchNumber != null
		        ? serviceClientFactory.PastOrdersService.GetPastOrdersByNumber(searchNumber.Value,
		            minCloseTime, maxCloseTime, isEndOfOrderNumber)
                : serviceClientFactory.PastOrdersService.GetPastOrdersByCloseTimeInterval(minCloseTime, maxCloseTime);
            return ProviderCallSync(provider);
        }

	    public ICollection<PastOrder> GetPastOrdersByExternalNumber(string searchExternalNumber,
	        DateTime? minCloseTime, DateTime? maxCloseTime, bool isEndOfOrderNumber = true)
        {
            CheckCloseTimeForPastOrders(minCloseTime, maxCloseTime);

            // Null and empty strings both count as no search key. The end-of-number flag defaults
            // to true here, while the number search defaults it to false.
            var provider = !searchExternalNumber.IsNullOrEmpty()
                ? serviceClientFactory.PastOrdersService.GetPastOrdersByExternalNumber(searchExternalNumber,
                    minCloseTime, maxCloseTime, isEndOfOrderNumber)
                : serviceClientFactory.PastOrdersService.GetPastOrdersByCloseTimeInterval(minCloseTime, maxCloseTime);
            return ProviderCallSync(provider);
        }
		#endregion


		#region Private methods
		private ICollection<PastOrder> ProviderCallSync(IServiceMethodCall<ICollection<PastOrder>> provider)
		{
			return provider.CallSync(new DeserializationContext());
		}

		#endregion

		#region Private static methods
		/// <summary>
		/// If both bounds are null there is no limit. If both are set, min must not be after max,
		/// and max must be no more than three calendar months past min. If only min is set, it must
		/// lie between midnight three months ago and now. If only max is set, it is not checked.
		/// </summary>
		private static void CheckCloseTimeForPastOrders(DateTime? minCloseTime, DateTime? maxCloseTime)
		{
			if (minCloseTime == null && maxCloseTime == null)
			{
				return;
			}

			if (minCloseTime != null && maxCloseTime != null)
			{
				if (minCloseTime.Value > maxCloseTime.Value)
				{
					throw new ArgumentOutOfRangeException("minCloseTime", "minCloseTime is greater than maxCloseTime.");
				}
				// AddMonths clamps to the last day of the month, so a minimum on the 31st followed
				// by a 30-day month allows up to the 30th, not the 31st.
				if (maxCloseTime.Value > minCloseTime.Value.AddMonths(3))
				{
					throw new ArgumentOutOfRangeException("maxCloseTime",
						"The interval between minCloseTime and maxCloseTime exceeds the allowed range (3 months).");
				}
			}
			else if (minCloseTime != null && maxCloseTime == null)
			{
				var nowDateTime = DateTime.Now;
				// Taking .Date moves the lower bound to the start of that day, so any time on the
				// day three months back is still accepted.
				var allowedTime = nowDateTime.AddMonths(-3).Date;
				if (minCloseTime.Value > nowDateTime)
				{
					throw new ArgumentOutOfRangeException("minCloseTime", "Value of minCloseTime is greater than current time.");
				}
				if (minCloseTime.Value < allowedTime)
				{
					throw new ArgumentOutOfRangeException("minCloseTime",
						"Value of minCloseTime is less than the allowed range (3 months).");
				}
			}
		}
		#endregion
	}
}
