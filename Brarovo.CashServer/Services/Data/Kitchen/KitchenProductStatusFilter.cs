using System;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// Flags. CookingStarted is 60, AllActive is 127 and DefaultRecall is 384.
	/// </summary>
	[Flags]
	public enum KitchenProductStatusFilter
	{
		None = 0,
		Queued = 1,
		ReadyForCooking = 1 << 1,
		Cooking1 = 1 << 2,
		Cooking2 = 1 << 3,
		Cooking3 = 1 << 4,
		Cooking4 = 1 << 5,
		ReadyForServing = 1 << 6,
		Served = 1 << 7,
		Cancelled = 1 << 8,
		CookingStarted = Cooking1 | Cooking2 | Cooking3 | Cooking4,
		AllActive = Queued | CookingStarted | ReadyForCooking | ReadyForServing,
		DefaultRecall = Served | Cancelled,
		/// <summary>The stage after Cooking4 (the filter editor lists it before ReadyForServing).</summary>
		Completed = 1 << 9,
		/// <summary>A recall stage, always offered in the filter editor.</summary>
		ReadyToCourse = 1 << 10,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		Registered = 1 << 11,
		InProcessing = 1 << 12,
		Cooking = 1 << 13,
		Ready = 1 << 14,
		Paused = 1 << 15,
		NotAvailable = 1 << 16,
		// Stages API V7's kitchen status list names and no member above stands for.
		Printed = 1 << 17,
		Cooked = 1 << 18,
		// Stages API V9's kitchen status list names and no member above stands for.
		New = 1 << 19,
		Confirmed = 1 << 20,
		InProgress = 1 << 21,
		Returned = 1 << 22,
		// The stages API V10Preview1 names (OperationServiceInternal.KitchenOrders) and no member above stands for (Printed as V7's).
		Printing = 1 << 23,
		// Stages API V8's kitchen status list names and no member above stands for.
		Waiting = 1 << 24,
		Started = 1 << 25,
		AmountCooking = 1 << 26,
		AmountCooked = 1 << 27,
		// Stages API V10Preview2's kitchen status list names (OperationServiceInternal.KitchenOrders) and no member above stands for.
		WaitingForWaiter = 1 << 28,
		Delivered = 1 << 29,
		/// <summary>Every stage the filter editor lists (the editor's "all selected"); a combination of our choosing.</summary>
		AllStates = ReadyForCooking | CookingStarted | Completed | ReadyForServing | ReadyToCourse | Served
	}
}
