namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Операции с бд Front относящиеся к общим настройкам.
	/// </summary>
	public interface IFrontCommonSettings : IFrontEntity {
		/// <summary>
		/// Ручное управление пиковой нагрузкой на кухню
		/// </summary>
		bool? IsManualTimePeak { get; }
	}
}
