/*
 * Holds the business day's start time as a DayTime, which the property setter keeps from being
 * assigned null.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Настройки бизнес дня.
    /// </summary>
    [DataClass("BusinessDateSettings")]
	public class BusinessDateSettings
	{
		[NotNullField]
		private DayTime dayStartTime;

		[Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
		public BusinessDateSettings()
		{}

		public BusinessDateSettings(DayTime dayStartTime)
		{
			this.dayStartTime = dayStartTime;
		}

		public DayTime DayStartTime
		{
			get { return dayStartTime; }
			set
			{
				// Throws ArgumentNullException on null; the parameterless constructor leaves the
				// field null until this setter or the other constructor assigns it.
				if (value == null)
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				dayStartTime = value;
			}
		}
	}
}
