using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Операции с бд Front
	/// </summary>
	public interface IFrontEntity : IRootEntity {
		/// <summary>
		/// Расширяющий номер ревизии
		/// Расширение на клиенте.
		/// </summary>
		int LocalRevision { get; }
	}
}
