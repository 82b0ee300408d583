namespace Brarovo.CashServer.Agent.Print {
	/// <summary>
	/// Интерфейс получения данных о ширинах шрифтов и баркодов.
	/// </summary>
	public interface IFontWidthProvider : IFontWidthProviderBase {
		/// <summary>
		/// Запрос получения ширины шрифта 0.
		/// </summary>
		/// <returns>Ширина фонта.</returns>
		int GetFont0Width();

		/// <summary>
		/// Запрос получения ширины шрифта 1.
		/// </summary>
		/// <returns>Ширина фонта.</returns>
		int GetFont1Width();

		/// <summary>
		/// Запрос получения ширины шрифта 2.
		/// </summary>
		/// <returns>Ширина фонта.</returns>
		int GetFont2Width();

		/// <summary>
		/// Запрос получения ширина баркода.
		/// </summary>
		/// <returns>Ширина баркода.</returns>
		int GetBarcodeWidth();
	}
}
