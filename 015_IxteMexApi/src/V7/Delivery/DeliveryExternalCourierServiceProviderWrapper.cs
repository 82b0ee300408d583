/*
 * Adapts a delivery external courier service provider to the wrapper interface by forwarding its
 * id. Each service the provider reports becomes a DeliveryExternalCourierServiceWrapper that keeps
 * only the id and name.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;using System.Linq;
using IxteMex.Api.Delivery;

namespace IxteMex.Api.V7.Delivery
{
	internal sealed class DeliveryExternalCourierServiceProviderWrapper : IDeliveryExternalCourierServiceProviderWrapper
	{
		private readonly IDeliveryExternalCourierServiceProvider provider;

		public DeliveryExternalCourierServiceProviderWrapper(IDeliveryExternalCourierServiceProvider provider)
		{
			if(provider == null)
				throw new ArgumentNullException(nameof(provider));

			this.provider = provider;
		}

		public string ProviderId
		{
			get { return provider.ProviderId; }
		}

		public bool IsActive
		{
			// Active means the provider reports at least one service, and every read calls
			// GetServices again.
			get { return provider.GetServices().Any(); }
		}

		public IEnumerable<IDeliveryExternalCourierServiceWrapper> GetServices()
		{
			return provider.GetServices().Select(s => new DeliveryExternalCourierServiceWrapper(s.Id, s.Name));
		}
	}
}
