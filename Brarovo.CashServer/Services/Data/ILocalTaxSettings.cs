namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Настройки местных налогов.
	/// </summary>
	public interface ILocalTaxSettings {

		/// <summary>
		/// Первый местный налог.
		/// </summary>
		ILocalTax LocalTax1 { get; }

		/// <summary>
		/// Второй местный налог.
		/// </summary>
		ILocalTax LocalTax2 { get; }

		/// <summary>
		/// Третий местный налог.
		/// </summary>
		ILocalTax LocalTax3 { get; }

		/// <summary>
		/// Четвертый местный налог.
		/// </summary>
		ILocalTax LocalTax4 { get; }

		/// <summary>
		/// Пятый местный налог.
		/// </summary>
		ILocalTax LocalTax5 { get; }
	}
}
