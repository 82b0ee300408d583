using System;
using System.Collections.Generic;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
	/// <summary>
	/// Настройки расписания очистки старых событий
	/// </summary>
	[DataClass("CleanEventsSettings")]
	public class CleanEventsSettings {
		/// <summary>
		/// Дни
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly HashSet<WeekDays> daysOfWeek = new HashSet<WeekDays>();

		/// <summary>
		/// Время
		/// </summary>
		[NotNullField]
		[HasDefaultValue]
		private readonly HashSet<TimeSpan> timesOfDay = new HashSet<TimeSpan>();

		// ReSharper disable once FieldCanBeMadeReadOnly.Global
		// ReSharper disable once ConvertToConstant.Global
		[HasDefaultValue]
		private bool isScheduleActive = false;

		/// <summary>
		/// Дни
		/// </summary>
		public HashSet<WeekDays> DaysOfWeek {
			// The same set is returned, not a copy; callers change the schedule by editing it in
			// place, and it is never null.
			get { return daysOfWeek; }
		}

		/// <summary>
		/// Время
		/// </summary>
		public HashSet<TimeSpan> TimesOfDay {
			// The same set is returned, not a copy; being a HashSet, adding a time that is already
			// present has no effect.
			get { return timesOfDay; }
		}

		/// <summary>
		/// Включен ли режим расписания
		/// </summary>
		public bool IsScheduleActive {
			get { return isScheduleActive; }
			set { isScheduleActive = value; }
		}

		/// <summary>
		/// Количество дней для хранения событий, системой будут сохраняться события за указанное количество дней
		/// </summary>
		[HasDefaultValue]
		private int eventsDaysToStore = 60;

		/// <summary>
		/// The setter accepts any value, including zero or a negative number; no range is checked
		/// here.
		/// </summary>
		public int EventsDaysToStore {
			get { return eventsDaysToStore; }
			set { eventsDaysToStore = value; }
		}

		/// <summary>
		/// The default of 7 matches CleanEventsDefaults.DEFAULT_SETTINGS.
		/// </summary>
		[HasDefaultValue]
		private int maxEventDaysToClean = 7;

		public int MaxEventDaysToClean {
			get { return maxEventDaysToClean; }
			set { maxEventDaysToClean = value; }
		}
	}
}
