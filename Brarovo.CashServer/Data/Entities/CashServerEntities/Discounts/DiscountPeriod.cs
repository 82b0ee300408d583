/*
 * Builds, from a persisted discount period, a map from each time interval to the distinct days of
 * the week on which it applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts
{
	[ServerRootEntity]
	public sealed class DiscountPeriod : ServerEntity, IDiscountPeriod, IRmsAssignable<Brarovo.Data.DiscountPeriod>
	{
		public IReadOnlyDictionary<ITimeInterval, IReadOnlyCollection<DayOfWeek>> Intervals => intervals;
		private readonly Dictionary<ITimeInterval, IReadOnlyCollection<DayOfWeek>> intervals
			= new Dictionary<ITimeInterval, IReadOnlyCollection<DayOfWeek>>();

		public void ConvertFrom(Brarovo.Data.DiscountPeriod source, IDeserializationContext cache)
		{
			ReadPersistedEntityFields(source);

			// Clearing first means a repeated conversion replaces the intervals rather than adding
			// to them.
			intervals.Clear();

			// Schedule items that yield equal TimeInterval keys are merged into one entry, and
			// their days are deduplicated before conversion.
			foreach (var group in source.Periods.GroupBy(
				scheduleItem => new TimeInterval(scheduleItem)))
			{
				var daysOfWeek = group
					.SelectMany(scheduleItem => scheduleItem.DaysOfWeek)
					.Distinct()
					.Select(WeekDays.ToDayOfWeek)
					.ToList();
				intervals.Add(group.Key, daysOfWeek);
			}
		}
	}
}
