/*
 * Builds one numbered row of a product assembly chart from an assembly chart item. It loads the
 * full product through the service factory to get the localized name, the unit name and the unit
 * weight. The three weights are the item's in, middle and out amounts, each multiplied by the
 * product's unit weight.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ProductAssemblyChart
{
	public sealed class ProductAssemblyChartItem
	{
		public ProductAssemblyChartItem(AssemblyChartItem item, int number)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			// Row numbers start at 1, so zero or a negative number is rejected.
			if (number < 1)
			{
				throw new ArgumentOutOfRangeException("number", number, "number must be greater than zero");
			}
			this.Number = number;
			IProduct product = ServiceFactory.Instance.ServerEntities.Get<IProduct>(item.Product.Id);
			this.ProductId = product.Id;
			this.ProductName = product.GetLocalizedName();
			this.MeasuringUnitName = product.MeasuringUnit.Name;
			this.GrossAmount = item.AmountIn;
			decimal unitWeight = product.UnitWeight;
			// For example, AmountIn 4 with UnitWeight 0.25 gives GrossWeight 1. NetWeight and
			// OutNetWeight are found the same way from AmountMiddle and AmountOut.
			this.GrossWeight = this.GrossAmount * unitWeight;
			this.NetWeight = item.AmountMiddle * unitWeight;
			this.OutNetWeight = item.AmountOut * unitWeight;
		}

		public int Number { get; }

		public Guid ProductId { get; }

		public string ProductName { get; }

		public string MeasuringUnitName { get; }

		public decimal GrossAmount { get; }

		public decimal GrossWeight { get; }

		public decimal NetWeight { get; }

		public decimal OutNetWeight { get; }
	}
}
