extern alias IxteMexApiV8;
using Brarovo.Data;
using IxteMexApiV8::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V8.Extensions
{
	/// <summary>
	/// Методы преобразования типов заказа из Front-формата в API-формат
	/// </summary>
	internal static class OrderTypesExtensions
	{
		/// <summary>
		/// Конвертирование типов обслуживания заказа из формата Front.CS в Brarovo.API
		/// </summary>
		/// <param name="source">Исходные типы обслуживания</param>
		public static OrderServiceTypes ToApiOrderServiceTypes(this Brarovo.CashServer.Services.Data.OrderServiceTypes source)
		{
			// Flags are copied one by one, so only DeliveryByCourier, DistributedService and
			// ShowInTables survive; any other server flag is dropped.
			var apiOrderServiceTypes = OrderServiceTypes.None;
			// HasFlag checks that all bits of the tested flag are set in the source.
			if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.DeliveryByCourier))
				apiOrderServiceTypes |= OrderServiceTypes.DeliveryService;
			if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.DistributedService))
				apiOrderServiceTypes |= OrderServiceTypes.DistributedService;
			if (source.HasFlag(Brarovo.CashServer.Services.Data.OrderServiceTypes.ShowInTables))
				apiOrderServiceTypes |= OrderServiceTypes.ShowInTables;
			return apiOrderServiceTypes;
		}
	}
}
