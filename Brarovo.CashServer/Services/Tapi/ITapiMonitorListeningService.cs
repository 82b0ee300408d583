using System;
using System.ServiceModel;
using Brarovo.CashServer.Services.RemoteServiceContracts;
using Brarovo.CashServer.Services.Tapi.ServiceContracts;

namespace Brarovo.CashServer.Services.Tapi {
	/// <summary>
	///  IIoC-клиент к ITapiMonitorListeningService.
	/// </summary>
	[ServiceContract(Namespace = "http://vendor.example/")]
	internal interface ITapiMonitorListeningService {
		/// <summary>
		/// Открывает долговременный запрос к монитору тапи. Завершается, когда монитор отдает новости об изменениях.
		/// </summary>
		/// <param name="clientRevision">Ревизия метаданных тапи-монитора.</param>
		/// <param name="requestProperties">Атрибуты клиента и запроса.</param>
		/// <param name="callback"><see cref="AsyncCallback"/> для завершения запроса.</param>
		/// <param name="state">Пользовательское состояние.</param>
		/// <returns>Экземпляр <see cref="IAsyncResult"/> для последующего завершения запроса во <see cref="EndListenTapiMonitorUsage"/>.</returns>
		[OperationContract(AsyncPattern = true)]
		[FaultContract(typeof(ServiceUnavailable))]
		[FaultContract(typeof(ServerIdMismatch))]
		IAsyncResult BeginListenTapiMonitorUsage(int clientRevision, RequestProperties requestProperties, AsyncCallback callback, object state);

		/// <summary>
		/// Завершает долговременный запрос к монитору тапи. Вызывается, когда монитор отдает новости об изменениях.
		/// </summary>
		/// <param name="asyncResult"><see cref="IAsyncResult"/>, возвращенный в <see cref="BeginListenTapiMonitorUsage"/>, для сопоставления с начавшейся операцией.</param>
		/// <returns>Информация о звонке.</returns>
		CallInfo EndListenTapiMonitorUsage(IAsyncResult asyncResult);
	}
}
