/*
 * Represents a discount device in the server's entity model, filled from its Brarovo.Data
 * counterpart through ConvertFrom. Besides the persisted fields, conversion records one derived
 * flag: IsLuckyTicket is true only when the source's driver is a LuckyTicketDriver, and it stays
 * false until ConvertFrom runs.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Authorization;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Authorization;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Writers;
using Brarovo.Framework;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.CashServer.Services.Data.Access;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Discounts.ReplacementCompatibility;

namespace Brarovo.CashServer.DiscountSystem
{
	/// <summary>
	/// Discount device implementation
	/// </summary>
	[ServerRootEntity]
	public sealed class DiscountDevice : ServerEntity, IDiscountDevice, IRmsAssignable<Brarovo.Data.DiscountDevice>
	{
		#region IRmsAssignable

		public void ConvertFrom(Brarovo.Data.DiscountDevice source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);
			// A null driver fails the type test and gives false.
			isLuckyTicket = source.Driver is Brarovo.Data.LuckyTicketDriver;
		}

		#endregion

		#region IDiscountDevice

		/// <inheritdoc cref="IDiscountDevice" />
		public bool IsLuckyTicket => isLuckyTicket;

		/// <summary>
		/// True if the device's driver is a lucky ticket driver.
		/// </summary>
		private bool isLuckyTicket;

		#endregion
	}
}
