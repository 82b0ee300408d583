using Brarovo.Framework;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization;

namespace Brarovo.Data
{
	/// <summary>
	/// Настройки формата даты
	/// </summary>
	[DataClass("DateFormatSettings")]
	public class DateFormatSettings
	{
		private WeekDays firstDayOfWeek;

		/// <summary>
		/// Задаёт первый день недели.
		/// </summary>
		public WeekDays FirstDayOfWeek { get { return firstDayOfWeek; } set { firstDayOfWeek = value;  } }

		/// <summary>
		/// Stored as given; the constructor does no range checks on this or the other integer
		/// fields.
		/// </summary>
		private int minimalDaysInFirstWeek;

		/// <summary>
		/// Задаёт минимальное количество дней первой недели года.
		/// </summary>
		public int MinimalDaysInFirstWeek
		{ get { return minimalDaysInFirstWeek; } set { minimalDaysInFirstWeek = value;  } }

		private int firstDayOfMonth;

		/// <summary>
		/// Задаёт первый день месяца.
		/// </summary>
		public int FirstDayOfMonth { get { return firstDayOfMonth; } set { firstDayOfMonth = value;  } }

		private int firstMonthOfYear;

		/// <summary>
		/// Задаёт первый месяц года.
		/// </summary>
		public int FirstMonthOfYear { get { return firstMonthOfYear; } set { firstMonthOfYear = value;  } }

		private int middleDayOfMonth;

		/// <summary>
		/// Задаёт середину месяца.
		/// </summary>
		public int MiddleDayOfMonth { get { return middleDayOfMonth; } set { middleDayOfMonth = value;  } }

		/// <summary>
		/// Parameterless constructor left protected so the data framework can create empty
		/// instances; code should use the full constructor.
		/// </summary>
		protected DateFormatSettings()
		{
		}

		/// <summary>
		/// Every field is taken as passed; nothing here checks that the day and month values form a
		/// valid date.
		/// </summary>
		public DateFormatSettings(WeekDays firstDayOfWeek, int minimalDaysInFirstWeek, int firstDayOfMonth, int firstMonthOfYear, int middleDayOfMonth)
		{
			this.firstDayOfWeek = firstDayOfWeek;
			this.minimalDaysInFirstWeek = minimalDaysInFirstWeek;
			this.firstDayOfMonth = firstDayOfMonth;
			this.firstMonthOfYear = firstMonthOfYear;
			this.middleDayOfMonth = middleDayOfMonth;
		}
	}
}
