/*
 * Gives per-day label info, looked up by DayOfWeek through a read-only indexer.
 */
using System;

namespace Brarovo.CashServer.Services.Data {
	public interface ILabelsInfo {
		IDayLabelsInfo this [DayOfWeek day] { get; }
	}
}
