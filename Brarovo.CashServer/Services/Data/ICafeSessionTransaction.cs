namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Трансакция кафё сессии
	/// </summary>
	public interface ICafeSessionTransaction : IAccountingTransaction
	{
		/// <summary>
		/// Владелец кассовой сессии
		/// </summary>
		IUser Cashier { get; }
	}


}
