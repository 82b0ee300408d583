/*
 * A schedule period made of a ScheduledPeriodType and an int whose range isn't checked.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("ScheduledPeriod")]
	public class ScheduledPeriod
	{
		private ScheduledPeriodType type;
		private int value;

		protected ScheduledPeriod(){}

		public ScheduledPeriod(ScheduledPeriodType type, int value)
		{
			this.type = type;
			this.value = value;
		}

		public ScheduledPeriodType Type
		{
			get { return type; }
			set { type = value; }
		}

		public int Value
		{
			get { return value; }
			// In a setter, value is the incoming argument, so this.value is needed to reach the
			// field; the getter has no such parameter and reads the field directly.
			set { this.value = value; }
		}
	}
}
