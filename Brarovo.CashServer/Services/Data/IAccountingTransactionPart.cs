namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Часть бухгалютерской проводки
	/// </summary>
	public interface IAccountingTransactionPart
	{
		/// <summary>
		/// Счет
		/// </summary>
		IAccount Account { get; }

		/// <summary>
		/// Контрагент
		/// </summary>
		IUser Counteragent { get; }
	}
}
