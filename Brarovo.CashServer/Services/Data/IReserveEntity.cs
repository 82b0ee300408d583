/*
 * Lockable, synchronized front-entity form of IReserve that adds a revision number and a
 * CreateBuilder returning an IReserveBuilder.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;

namespace Brarovo.CashServer.Services.Data
{
	public interface IReserveEntity : IReserve, ISynchronizedFrontEntity, ILockable
	{
		int Revision { get; }

		IReserveBuilder CreateBuilder();
	}
}
