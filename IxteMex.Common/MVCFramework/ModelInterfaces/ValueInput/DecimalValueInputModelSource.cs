namespace IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput
{
	/// <summary>
	/// Значения, указывающие источник ввода после изменения модели.
	/// </summary>
	public enum DecimalValueInputModelSource
	{
		/// <summary>
		/// Нет данных.
		/// </summary>
		None,

		/// <summary>
		/// Ввод с цифровой панели.
		/// </summary>
		Numpad,

		/// <summary>
		/// Другой источник ввода (мышь, ...)
		/// </summary>
		Other
	}
}
