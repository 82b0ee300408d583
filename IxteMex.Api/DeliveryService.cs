using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using System.Collections.Generic;

namespace IxteMex.Api {
	/// <summary>
	/// <para>Содержит методы для взаимодействия с системой доставки.</para>
	/// </summary>
	internal static class DeliveryService {
		/// <summary>
		/// <para>Предоставляет методы для работы с сервисами системы.</para>
		/// </summary>
		private static IServiceFactory Services => ServiceFactory.Instance;

		public static IEnumerable<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity> GetUpdatedDeliveryOrders(int revisionFrom) {
			// Only orders whose SyncRevision is strictly greater than revisionFrom are returned,
			// so passing the last revision already seen skips it. The casts assume every delivery
			// order entity also implements ISynchronizedFrontEntity and IDeliveryOrder.
			return Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(order => order.SyncRevision > revisionFrom && order.IsOrderStatusValid());
		}

		/// <summary>
		/// Returns the single delivery settings instance held by FrontEntities.
		/// </summary>
		public static IFrontDeliverySettings GetFrontDeliverySettings() {
			return Services.FrontEntities.GetSingleton<IFrontDeliverySettings>();
		}
	}
}
