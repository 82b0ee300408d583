/*
 * Yields, in a fixed order, each kitchen product cooking status that the given scenario reports as
 * active under the configured status filters. The regular and recall filters from the kitchen
 * settings are merged into one set, and that set is tested against each of the seven filter and
 * status pairs in turn.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Kitchen;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;
using IxteMex.Api.V9.Extensions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	/// <inheritdoc cref="IOperationServiceInternal"/>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		private IEnumerable<KitchenProductCookingStatus> EnumerateReturnedProductCookingStatuses(
			CookingScenario scenario)
		{
			// The bitwise OR merges the two flag sets, so a status allowed by either the regular
			// or the recall filter counts. Because this is an iterator, the settings are read on
			// the first enumeration, not when the method is called.
			var statuses = OperationServiceInternal.Services.Config.KitchenSettings.ProductRegularStatusesFilter
				| OperationServiceInternal.Services.Config.KitchenSettings.ProductRecallStatusesFilter;
			// The order of these checks fixes the order of the result, from New through Declined;
			// statuses the scenario rejects are skipped without a gap.
			if (scenario.IsStatusActive(statuses, (KitchenProductStatusFilter.New, KitchenProductCookingStatus.New)))
			{
				yield return KitchenProductCookingStatus.New;
			}
			if (scenario.IsStatusActive(statuses, (KitchenProductStatusFilter.Preparing, KitchenProductCookingStatus.Preparing)))
			{
				yield return KitchenProductCookingStatus.Preparing;
			}
			if (scenario.IsStatusActive(statuses, (KitchenProductStatusFilter.Ready, KitchenProductCookingStatus.Ready)))
			{
				yield return KitchenProductCookingStatus.Ready;
			}
			if (scenario.IsStatusActive(statuses, (KitchenProductStatusFilter.Served, KitchenProductCookingStatus.Served)))
			{
				yield return KitchenProductCookingStatus.Served;
			}
			if (scenario.IsStatusActive(statuses, (KitchenProductStatusFilter.Cancelled, KitchenProductCookingStatus.Cancelled)))
			{
				yield return KitchenProductCookingStatus.Cancelled;
			}
			if (scenario.IsStatusActive(statuses, (KitchenProductStatusFilter.AfterServed, KitchenProductCookingStatus.AfterServed)))
			{
				yield return KitchenProductCookingStatus.AfterServed;
			}
			if (scenario.IsStatusActive(statuses, (KitchenProductStatusFilter.Declined, KitchenProductCookingStatus.Declined)))
			{
				yield return KitchenProductCookingStatus.Declined;
			}
		}
	}
}
