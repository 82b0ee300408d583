namespace Brarovo.CashServer.Services.Data {
	/// <summary>
	/// Внешняя оплата.
	/// </summary>
	public interface IExternalPaymentItem : ICardPaymentItem {
		/// <summary>
		/// Откатываемые данные.
		/// </summary>
		string RollbackData { get; set; }

		/// <summary>
		/// Номер карты.
		/// </summary>
		void SetCardNumber(string number);

		/// <summary>
		/// Тип карты.
		/// </summary>
		void SetCardType (string cardType);

		/// <summary>
		/// Клиентские данные.
		/// </summary>
		string CustomData { get; set; }
	}
}
