namespace IxteMex.Common.MVCFramework.ModelInterfaces.Hardware.CashRegisters
{
	/// <summary>
	/// Система налогообложения
	/// </summary>
	public enum TaxationSystem
	{
		/// <summary>
		/// ОСН
		/// </summary>
		Common,

		/// <summary>
		/// УСН 6%
		/// </summary>
		Simplified1,

		/// <summary>
		/// УСН 15%
		/// </summary>
		Simplified2,

		/// <summary>
		/// ЕНВД
		/// </summary>
		SingleTaxOnImputedIncome,

		/// <summary>
		/// ЕСХН
		/// </summary>
		SingleAgriculturalTax,

		/// <summary>
		/// Патент
		/// </summary>
		Patent
	}
}
