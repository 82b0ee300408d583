using IxteMex.Common;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.TimeManagement
{
	/// <summary>
	/// Тип цифры в числовой строке в формате HH:MM
	/// </summary>
	public enum HourMinuteDigit
	{
		/// <summary>
		/// Не определено
		/// </summary>
		NotSelected = 0,

		/// <summary>
		/// Младший разряд минут
		/// </summary>
		MinuteLo,

		/// <summary>
		/// Старший разряд минут
		/// </summary>
		MinuteHi,

		/// <summary>
		/// Младший разряд часов
		/// </summary>
		HourLo,

		/// <summary>
		/// Старший разряд часов
		/// </summary>
		HourHi
	}
}
