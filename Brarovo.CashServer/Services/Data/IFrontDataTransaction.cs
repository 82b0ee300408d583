using System;

namespace Brarovo.CashServer.Services.Data {

	/// <summary>
	/// Транзакция бд Front с привязкой к событию.
	/// </summary>
	public interface IFrontDataTransaction : IBrarovoEvent {
		/// <summary>
		/// Id сессии.
		/// </summary>
		Guid? SessionId { get; }

		/// <summary>
		/// Событие транзакции, у каждого вида транзакции свой код события.
		/// </summary>
		string EventCode { get; set; }
	}
}
