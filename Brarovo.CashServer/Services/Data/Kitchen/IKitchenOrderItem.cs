/*
 * Base contract for kitchen items that cooking and modifier items both extend: identity, a
 * processing status, deletion state, per-stage timestamps, cooking-time data, a revision and
 * external data.
 */
using System;
using System.Collections.Generic;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenOrderItem
	{
		Guid Id { get; }
		Guid BaseOrderItemId { get; }

		ProductProcessingStatus ProcessingStatus { get; }
		IRestaurantSection Kitchen { get; }

		bool Deleted { get; }
		DateTime? DeleteTime { get; }

		/// <summary>
		/// One start time for each of the Processing1 to Processing4 stages; all four are nullable.
		/// </summary>
		DateTime? Processing1BeginTime { get; }
		DateTime? Processing2BeginTime { get; }
		DateTime? Processing3BeginTime { get; }
		DateTime? Processing4BeginTime { get; }

		DateTime? ProcessingCompletedTime { get; }
		DateTime? ServeTime { get; }

		bool IsSeparate { get; }

		TimeSpan? CookingTime { get; }

		ICookingPlaceType CookingPlaceType { get; }

		/// <summary>
		/// Two overloads: this one returns a nullable span, while the bool overload returns a
		/// non-nullable TimeSpan, so callers that need a definite value use that one.
		/// </summary>
		TimeSpan? GetCookingTime();

		TimeSpan GetCookingTime(bool isTimePeak);

		DateTime? EstimatedCookingBeginTime { get; }

		int Revision { get; }
		/// <summary>
		/// A mutable Dictionary keyed by string, exposed directly, so callers can change entries in
		/// place.
		/// </summary>
		Dictionary<string, ExternalDataItem> ExternalData { get; }
	}
}
