/*
 * Pairs an external courier service with an ExternalCourier value; both are read-only.
 */
using Brarovo.CashServer.Services.Data.Deliveries;

namespace Brarovo.CashServer.Services.Data {
	public interface IExternalCourierServiceData {
		IExternalCourierService Service { get; }

		ExternalCourier Courier { get; }
	}
}
