namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Хранит информацию о местном налоге.
	/// </summary>
	public interface ILocalTaxInfo {

		/// <summary>
		/// Local tax.
		/// </summary>
		ILocalTax LocalTax { get; }

		/// <summary>
		/// Задаваемый процент налога.
		/// </summary>
		decimal Percent { get; }

		/// <summary>
		/// Рассчитанный процент
		/// </summary>
		decimal CalculatedPercent { get; }

		/// <summary>
		/// Сумма
		/// </summary>
		ITaxSumEntry Sum { get; }

		/// <summary>
		/// Задаваемый процент НДС.
		/// </summary>
		decimal? VatPercent { get; }

		/// <summary>
		/// Рассчитанный процент НДС.
		/// </summary>
		decimal? CalculatedVatPercent { get; }

		/// <summary>
		/// Сумма НДС.
		/// </summary>
		ITaxSumEntry VatSum { get; }

		/// <summary>
		/// Привязывает расчитанные доли налогов и НДС в соответствии с суммами исключённых из цены налогов.
		/// </summary>
		void SetTaxSums(ITaxSumEntry sumExcludingTaxesSum);
	}
}
