/*
 * Converts an amount counted during inventory into product measuring units for a container, using
 * the inventory mode to decide whether the input is a gross weight, a number of containers or
 * already a number of units.
 */
using System;
using System.ComponentModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class ContainerExtensions
	{
		public static decimal CalculateMeasuringUnitsAmount(this Data.IContainer container, InventoryMode inventoryMode, decimal containerAmount)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));
			switch (inventoryMode)
			{
				case InventoryMode.ContainerWeighting:
				{
					// Ratio of the container's product amount to its net product weight (Gross
					// minus Weight); Gross equal to Weight makes the decimal divisor zero and
					// throws. Example: Amount 2, Gross 1.5, Weight 0.5 gives 2 / 1.0 = 2, and a
					// weighed 1.0 becomes (1.0 - 0.5) * 2 = 1.0 before rounding.
					var productWeightPerMeasureUnit = container.Amount/(container.Gross - container.Weight);
					var containerAmountWithoutContainerWeight = containerAmount - container.Weight;
					return DecimalUtils.WeightRound(containerAmountWithoutContainerWeight * productWeightPerMeasureUnit);
				}
				case InventoryMode.ContainersCounting:
					// Input is a container count, e.g. 3 containers holding 2 units each give 6.
					return containerAmount * container.Amount;
				case InventoryMode.UnitsCalculating:
					return containerAmount;
				default:
					throw new InvalidEnumArgumentException(nameof(inventoryMode), (int) inventoryMode, typeof(InventoryMode));
			}
		}
	}
}
