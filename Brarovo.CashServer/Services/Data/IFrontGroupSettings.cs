namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Класс работы с НСИ бд Front относящийся к настройкам Front для групп.
	/// </summary>
	public interface IFrontGroupSettings : IFrontEntity {
		/// <summary>
		/// Скрыть отсутствующие на складе товары из POS-Front
		/// </summary>
		bool HideOutOfStockItemsFromPos { get; }
	}
}
