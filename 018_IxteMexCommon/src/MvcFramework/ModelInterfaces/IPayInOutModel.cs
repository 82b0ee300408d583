using System;

using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
	/// <summary>Модель для выполнения изъятия и внесение</summary>
	public interface IPayInOutModel : IDisposable
	{
		/// <summary>
		/// Pay-in and pay-out share this model; PayInOutType tells them apart.
		/// </summary>
		string Title { get; }

		/// <summary>
		/// Authorization of the user doing the operation.
		/// </summary>
		IAuthData Auth { get; set; }

		ICafeSession Session { get; }

		IPayInOutType PayInOutType { get; }

		string Name { get; set; }

		bool RequireComment { get; }

		string DoActionText { get; }

		string OperationProcessText { get; }

		/// <summary>
		/// Counterparty user; NeedCounteragentApprove tells whether that user must confirm.
		/// </summary>
		IUser Counteragent { get; }

		bool NeedCounteragentApprove { get; }

		/// <summary>
		/// Fixed sum for the operation.
		/// </summary>
		decimal ExactSum { get; }

		string InfoText { get; }

		/// <summary>
		/// Numpad state used to enter the sum.
		/// </summary>
		IMoneyValueInputModel MoneyNumpadState { get; }

		string Comment { get; set; }

		/// <summary>Флаг, указывающий что происходит выполнение изъятия/внесения в данный момент (блокирует кнопку и предотвращает выход из окна)</summary>
		bool PayInOrOutProcessing { get; set; }

		/// <summary>
		/// Флаг, отвечающий за установку внесения
		/// </summary>
		bool SetSumFromProcessor { get; set; }
	}
}
