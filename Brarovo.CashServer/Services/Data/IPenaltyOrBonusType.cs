/*
 * Root entity carrying only the transaction type of a penalty or bonus.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IPenaltyOrBonusType : IServerEntity, IRootEntity
	{
		TransactionType TransactionType { get; }
	}
}
