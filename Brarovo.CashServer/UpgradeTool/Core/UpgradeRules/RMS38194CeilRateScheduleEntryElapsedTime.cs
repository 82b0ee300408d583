/*
 * Rounds up to whole minutes the elapsedTime of rate schedule entries in table service orders,
 * leaving one entry per item unrounded. Only items with a rateSchedule element and more than one
 * rateScheduleEntries are touched. The rule carries number 16 and names the order type by its old
 * name, the one rule 23 maps to the new namespace.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Brarovo.Framework.Common;
using Brarovo.CashServer.UpgradeTool.Core.Common;
using Brarovo.CashServer.UpgradeTool.Core.UpgradeEngine;

namespace Brarovo.CashServer.UpgradeTool.Core.UpgradeRules {
	/// <summary>
	/// Округление вверх значения свойства
	/// <see cref="RateScheduleEntry.ElapsedTime"/> до целых минут.
	/// </summary>
	internal sealed class RMS38194CeilRateScheduleEntryElapsedTime : IEntityUpdateRule {
		public int Number => 16;

		public string[] SourceTypes => SourceTypeNames;

		private static readonly string[] SourceTypeNames = { "Brarovo.CashServer.Data.Entities.CashServerEntities.Orders.TableServiceOrder" };

		public string Apply(XElement xml, string sourceType) {
			var orderedItems = xml.GetEntities("items");
			foreach (var item in orderedItems.Where(item => item.Element("rateSchedule") != null && item.GetList("rateScheduleEntries").Count() > 1)) {
				// An entry counts as started when its startTime exists and has no null attribute,
				// and a missing elapsedTime counts as zero. Started entries come first, then
				// entries are ordered by the time past the whole minute, smallest first.
				var orderedEntriesData = item.GetList("rateScheduleEntries")
					.Select(entry => new { entry, startTimeElement = entry.Element("startTime") })
					.Select(d => new { d.entry, started = d.startTimeElement != null && d.startTimeElement.Attribute("null") == null })
					.Select(d => new { d.started, elapsedTimeElement = d.entry.Element("elapsedTime") })
					.Select(d => new { d.started, d.elapsedTimeElement, elapsedTime = d.elapsedTimeElement == null ? TimeSpan.Zero : TimeSpan.Parse(d.elapsedTimeElement.Value) })
					.OrderByDescending(d => d.started)
					.ThenBy(d => d.elapsedTime.Ticks % TimeSpan.TicksPerMinute)
					.Select(d => new { ElapsedTimeElement = d.elapsedTimeElement, CeiledElapsedTime = TimeSpan.FromMinutes(Math.Ceiling(d.elapsedTime.TotalMinutes)) });
				// The first entry in that order is kept and the rest are rounded up. For example,
				// a started 00:04:00 is kept and an unstarted 00:01:20 becomes 00:02:00, since
				// Math.Ceiling(1.33) is 2. Entries without an elapsedTime element are left without
				// one.
				foreach (var orderedEntryData in orderedEntriesData.Skip(1).Where(d => d.ElapsedTimeElement != null)) {
					orderedEntryData.ElapsedTimeElement.Value = orderedEntryData.CeiledElapsedTime.ToString();
				}
			}
			return sourceType;
		}
	}
}
