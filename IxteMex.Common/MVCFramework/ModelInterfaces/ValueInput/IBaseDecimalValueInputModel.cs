using System;
using IxteMex.Common.CustomControls.Numpad;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput
{
	/// <summary>
	/// Предоставляет модель для представлений с вводом дробных чисел.
	/// </summary>
	public interface IBaseDecimalValueInputModel : IBaseValueInputModel, INumpadStateProvider, IDisposable
	{
		/// <summary>
		/// Allowed range for the value; IsValid reports whether the current input falls inside it.
		/// </summary>
		decimal MaxValue { get; set; }

		decimal MinValue { get; set; }

		/// <summary>
		/// Maximum number of digits before the decimal point.
		/// </summary>
		int IntegerPartMaxDigits { get; set; }

		/// <summary>
		/// Значение, к которому приводится завершение ввода, когда <see cref="AutoReset"/> равно <see langword="true" />.
		/// </summary>
		decimal DefaultValue { get; set; }

		/// <summary>
		/// Задает и получает признак, указывающий, что IBaseDecimalValueInputModel возможно находится в режиме, когда любое изменение числа сбрасывает число в указанное в свойстве IBaseDecimalValueInputModel.DefaultValue.
		/// </summary>
		bool AutoReset { get; set; }

		/// <summary>
		/// Возвращает введенное десятичное число.
		/// </summary>
		decimal DecimalValue { get; }

		/// <summary>
		/// Возвращает <see langword="true" />, если введенное значение допустимо.
		/// </summary>
		bool IsValid { get; }
		/// <summary>
		/// True after the value has been reset to DefaultValue.
		/// </summary>
		bool IsReset { get; }

		/// <summary>
		/// Возвращает тип источника ввода после последнего изменения модели.
		/// </summary>
		DecimalValueInputModelSource ValueSource { get; }

		/// <summary>
		/// Устанавливает значение <see cref="DecimalValue"/>.
		/// </summary>
		void SetValue(decimal value);
		/// <summary>
		/// Whether zero counts as a valid value.
		/// </summary>
		bool AllowZeroValue { get; set; }
	}
}
