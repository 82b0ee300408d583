/*
 * Abstract base for discount drivers: it extends AgentDriver with one settable link to a
 * DiscountDevice, which the protected constructor fills in for derived drivers.
 */
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер скидки
	/// </summary>
	[DataClass("DiscountDriver")]
	public abstract partial class DiscountDriver : AgentDriver
	{
		public DiscountDriver() // Для RPC
		{
		}

		protected DiscountDriver(DiscountDevice device)
		{
			this.device = device;
		}


		/// <summary>
		/// Устройство
		/// </summary>
		public DiscountDevice Device
		{
			get { return device; }
			set { device = value; }
		}

		private DiscountDevice device;
	}
}
