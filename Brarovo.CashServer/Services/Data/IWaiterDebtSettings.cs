namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Payment types and limits for waiter debts and courier debts.
	/// </summary>
	public interface IWaiterDebtSettings
	{
		IPayInOutType PayOutType { get; }
		IPayInOutType PayInType { get; }

		/// <summary>
		/// Способ внесения на РК в случае пройденного вручения сдачи и последующей отмены вручения в режиме "Только вручить сдачу"
		/// </summary>
		IPayInOutType PayOutForCourierChange { get; }
		bool NeedPrintServiceChequeOnPayOut { get; }
		/// <summary>
		/// Flags controlling whether a debt can be repaid with the exact sum or with a larger sum.
		/// </summary>
		bool IsExactSumAllowed { get; }
		bool IsGreaterThanDebtSumAllowed { get; }
		bool IsWaiterDebtAllowed { get; }
		bool IsCourierDebtAllowed { get; }
		bool NeedCheckSumDebtForCourier { get; }
		/// <summary>
		/// Настройка пороговой суммы
		/// </summary>
		decimal WarningThresholdOfDebtSumForCourier { get; }

		/// <summary>
		/// Блокирующая пороговая сумма
		/// </summary>
		decimal BlockingThresholdOfDebtSumForCourier { get; }
	}
}
