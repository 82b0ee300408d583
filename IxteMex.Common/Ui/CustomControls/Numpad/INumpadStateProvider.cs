namespace IxteMex.Common.Ui.CustomControls.Numpad
{
	/// <summary>
	/// Интерфейс предоставляющий информацию о состоянии числовой панели
	/// </summary>
	public interface INumpadStateProvider
	{
		/// <summary>
		/// Символ разделителя
		/// </summary>
		string SeparatorSymbol { get; }
		/// <summary>
		/// Возвращает True если поддерживается нажатие разделителя
		/// </summary>
		bool DecimalSeparatorSupported { get; }
		/// <summary>
		/// Возвращает True если поддерживается нажатие номинала(пока не используется)
		/// </summary>
		bool DenominationsSupported { get; }
		/// <summary>
		/// Возвращает True если поддерживается стирание последнего текста
		/// </summary>
		bool BackspaceSupported { get; }
		/// <summary>
		/// Возвращает True если разделитель нажат
		/// </summary>
		bool IsDecimalSeparatorPressed { get; }
		/// <summary>
		/// Отображает доступно ли нажатие backspace(плохое название на самом деле)
		/// </summary>
		bool BackspaceEnabled { get; }

		/// <summary>
		/// Обрабатывает нажатие кнопки сбрасывания
		/// </summary>
		void ProcessResetPressing();

		/// <summary>
		/// Обрабатывает нажатие на одну из кнопок с цифрами
		/// </summary>
		/// <param name="digit"> нажатая цифра </param>
		void ProcessDigitPressing(int digit);

		/// <summary>
		/// Handles a letter key press; the letter is passed as a string.
		/// </summary>
		void ProcessLetterPressing(string letter);

		/// <summary>
		/// обрабатывает нажатие на кнопку разделения
		/// </summary>
		void ProcessDecimalSeparatorPressing();

		/// <summary>
		/// обрабатывает нажатие на кнопку номинала(пока не используется)
		/// </summary>
		/// <param name="nominal"> нажатый номинал </param>
		void ProcessDenominationPressing(int nominal);

		/// <summary>
		/// обрабатывает нажатие на кнопку удаления последнего символа
		/// </summary>
		void ProcessBackspacePressing();
	}
}
