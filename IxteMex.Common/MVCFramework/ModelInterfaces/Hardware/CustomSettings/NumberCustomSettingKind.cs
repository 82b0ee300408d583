namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CustomSettings
{
	/// <summary>
	/// The kind of number a custom setting holds, which decides how it is entered.
	/// </summary>
	public enum NumberCustomSettingKind
	{
		/// <summary>
		/// Целочисленный.
		/// </summary>
		Integer,

		/// <summary>
		/// Десятичный (с введением десятичной точки).
		/// </summary>
		Decimal,

		/// <summary>
		/// Валютный (с ограничением дробной части).
		/// </summary>
		Amount
	}
}
