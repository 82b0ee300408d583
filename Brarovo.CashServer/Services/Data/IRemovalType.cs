/*
 * Removal type with an account, a write-off type and front flags. IsValidForReturnProducts takes
 * an optional withWriteOff filter that defaults to null, and AfterDeserialization is part of the
 * contract.
 */
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
	public interface IRemovalType : IServerEntity, IRootEntity
	{
		string Name { get; }

		IAccount Account { get; }

		WriteoffType WriteoffType { get; }

		bool ReasonRequired { get; }

		string Comment { get; }

		bool IsAvailableForManualInFront { get; }

		bool IsValidForReturnProducts(bool? withWriteOff = null);

		void AfterDeserialization();
	}

}
