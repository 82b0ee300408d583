/*
 * Configured kind of pay-in or pay-out that IPayInOutEvent refers to: its accounts, counteragent
 * and user types, cash-flow category, and fiscal and visibility flags.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Интерфейс для внесения/изъятия денег из внутренней модели
	/// </summary>
	public interface IPayInOutType : IServerEntity, IRootEntity
	{
		IAccount ChiefAccount { get; }

		IAccount Account { get; }

		string Comment { get; }

		CounteragentType CounteragentType { get; }

		decimal? Limit { get; }

		/// <summary>
		/// Nullable, so a type can leave the front-comment requirement unset instead of true or
		/// false.
		/// </summary>
		bool? MandatoryFrontComment { get; }

		string Name { get; }

		TransactionType Type { get; }

		UserType UserType { get; }

		ICashFlowCategory CashFlowCategory { get; }

		bool IsFiscal { get; }

		bool IsFiscalPayOut { get; }

		bool IsHidden { get; }
	}
}
