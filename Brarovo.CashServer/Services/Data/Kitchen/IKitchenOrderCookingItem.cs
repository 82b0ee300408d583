/*
 * Extends IKitchenOrderItem with the ordering, grouping and printing data of a cooked position,
 * plus links to its combo, size and comment.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	public interface IKitchenOrderCookingItem : IKitchenOrderItem
	{
		int Course { get; }
		/// <summary>
		/// Points to an IKitchenOrderCombo, whose Items list holds kitchen item Guids rather than
		/// objects.
		/// </summary>
		IKitchenOrderCombo ComboInfo { get; }
		string FastCode { get; }
		DateTime PrintTime { get; }
		bool IsCookingStarted { get; }

		int ServeGroupNumber { get; }

		int OrderRank { get; }

		string GuestName { get; }

		IProductSize ProductSize { get; } 

		/// <summary>
		/// Nullable, unlike PrintTime, so an absent course completion time can be expressed.
		/// </summary>
		DateTime? CookingCompleteTimeByCourse { get; }

		IKitchenOrderProductItemComment Comment { get; }

		IReadOnlyList<IZeroAmountModifierData> ZeroAmountModifiersData { get; }

		IReadOnlyList<int> ServiceCheques { get; }

		/// <summary>
		/// Keyed by ProductProcessingStatus with a decimal amount for each, so one item can report
		/// amounts under several statuses at once.
		/// </summary>
		IReadOnlyDictionary<ProductProcessingStatus, decimal> EarlyProcessingAmounts { get; }

		bool CookingStartedByWaiterStartAnimation { get; }
	}
}
