/*
 * Read-only settings entity extending IServerEntity: an enabled switch, the current department's
 * settings, a main server address, message-queue connection values and two Guid-keyed lookups.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.CashServer.Services.Data.BraratroCard51
{
	public interface IBraratroCard51Settings : IServerEntity
	{
		bool Enabled { get; }
		IBraratroCard51DepartmentSettings CurrentDepartmentSpecificSettings { get; }
		string MainServerAddress { get; }
		bool UseDefaultMqCredentials { get; }
		string MqProtocol { get; }
		string MqHost { get; }
		/// <summary>
		/// Nullable, so an absent port is told apart from any numeric one, including zero.
		/// </summary>
		int? MqPort { get; }
		string MqLogin { get; }
		string MqPassword { get; }
		/// <summary>
		/// The dictionary is read-only, but each value is a mutable List, so its contents can still
		/// be changed in place.
		/// </summary>
		IReadOnlyDictionary<Guid, List<IBraratroCard51MarketingCampaign>> MarketingCampaigns { get; }
		IReadOnlyDictionary<Guid, ICardDiscountType> DiscountsMapping { get; }
	}
}
