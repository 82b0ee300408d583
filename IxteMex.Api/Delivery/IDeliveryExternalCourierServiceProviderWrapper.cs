/*
 * Describes a courier service provider by its id, an active flag and the services it lists.
 */
using System.Collections.Generic;

namespace IxteMex.Api.Delivery
{
	internal interface IDeliveryExternalCourierServiceProviderWrapper
	{
		string ProviderId { get; }

		bool IsActive { get; }

		IEnumerable<IDeliveryExternalCourierServiceWrapper> GetServices();
	}
}
