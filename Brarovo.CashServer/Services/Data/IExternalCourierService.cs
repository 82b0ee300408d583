/*
 * Read-only description of an external courier service: Guid, name, offer and provider ids, an
 * active flag, image bytes and extra text.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data {
	public interface IExternalCourierService {
		Guid Id { get; }
		string Name { get; }
		string DeliveryOfferId { get; }
		string ProviderId { get; }
		bool IsActive { get; }
		byte[] Image { get; }
		string AdditionalInfo { get; }
	}
}
