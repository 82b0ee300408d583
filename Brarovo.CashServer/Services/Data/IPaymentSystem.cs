/*
 * Root entity for a payment system: its activation and replenish products, an account, an Nds rate
 * and an IsExternal flag.
 */
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPaymentSystem : IServerEntity, IRootEntity
	{
		string Name { get; }

		List<IProduct> ActivationProducts { get; }

		IProduct ReplenishProduct { get; }

		IAccount Account { get; }

		/// <summary>
		/// Ставка НДС по платежной системе
		/// </summary>
		decimal Nds { get; }

		bool IsExternal { get; }
	}
}
