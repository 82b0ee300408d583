/*
 * One report row built on the id held by DataSetRow. It carries a nesting level, an integer
 * alignment, a row type, week and month separator flags, an anchor and a divider. The full
 * constructor sets all of them; the Guid-only one leaves the ints at 0, the flags false and the
 * other fields at their types' defaults.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Строка отчета.
	/// </summary>
	[DataClass("ReportRow")]
	public class ReportRow : DataSetRow
	{
		private int level;
		/// <summary>
		/// Stored as a plain int here, whereas ReportBand and ReportColumn use TextAligment for
		/// their alignment.
		/// </summary>
		private int aligment;
		private ReportRowType type;
		private bool weekSeparator;
		private bool monthSeparator;
		private RowAnchor anchor;
		private Divider divider;

		protected ReportRow() {}

		public ReportRow(Guid id, int level, int aligment, ReportRowType type, bool weekSeparator, bool monthSeparator, RowAnchor anchor, Divider divider)
			: base(id)
		{
			this.level = level;
			this.aligment = aligment;
			this.type = type;
			this.weekSeparator = weekSeparator;
			this.monthSeparator = monthSeparator;
			this.anchor = anchor;
			this.divider = divider;
		}

		public ReportRow(Guid id)
			: base(id)
		{}

		public int Level
		{
			get { return level; }
			set { level = value; }
		}

		public int Aligment
		{
			get { return aligment; }
			set { aligment = value; }
		}

		public ReportRowType Type
		{
			get { return type; }
			set { type = value; }
		}

		public bool WeekSeparator
		{
			get { return weekSeparator; }
			set { weekSeparator = value; }
		}

		public bool MonthSeparator
		{
			get { return monthSeparator; }
			set { monthSeparator = value; }
		}

		public RowAnchor Anchor
		{
			get { return anchor; }
			set { anchor = value; }
		}

		public Divider Divider
		{
			get { return divider; }
			set { divider = value; }
		}
	}
}
