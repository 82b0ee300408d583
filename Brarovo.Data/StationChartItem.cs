/*
 * Row of a StationChart: the base chart item (product with in, middle and out amounts) plus a
 * required link to its chart.
 */
namespace Brarovo.Data
{
	[global::Brarovo.Framework.Data.DataClassAttribute("StationChartItem")]
    public class StationChartItem : AbstractProductChartItem
    {
		#region Fields declaration

		/// <summary>
		/// The AssemblyChart setter rejects null, but both constructors store their argument
		/// unchecked.
		/// </summary>
		[global::Brarovo.Framework.Data.NotNullFieldAttribute()]
		private StationChart assemblyChart;

		#endregion

		protected StationChartItem()
		{}

		/// <summary>
		/// Differs from the other constructor only by passing sortWeight to the base.
		/// </summary>
		public StationChartItem(global::System.Guid id, double sortWeight, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut, StationChart assemblyChart)
			: base(id, sortWeight, product, amountIn, amountMiddle, amountOut)
		{
			this.assemblyChart = assemblyChart;
		}

		public StationChartItem(global::System.Guid id, Product product, decimal amountIn, decimal amountMiddle, decimal amountOut, StationChart assemblyChart)
			: base(id, product, amountIn, amountMiddle, amountOut)
		{
			this.assemblyChart = assemblyChart;
		}

		#region Properties

		public StationChart AssemblyChart
		{
			get { return this.assemblyChart; }
			// Throws ArgumentNullException on null. Reassigning does not move the row between the
			// two charts' Items lists.
			set 
			{
				if (null == value)
				{
					throw new global::System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				this.assemblyChart = value; 
			}
		}

		#endregion

	}
}
