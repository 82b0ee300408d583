/*
 * A plain settable holder for a courier service's optional id and name, which the provider wrapper
 * fills from each service it reads.
 */
extern alias IxteMexApiV7;
using System;
using IxteMex.Api.Delivery;

namespace IxteMex.Api.V7.Delivery
{
	class DeliveryExternalCourierServiceWrapper : IDeliveryExternalCourierServiceWrapper
	{
		public DeliveryExternalCourierServiceWrapper(Guid? id, string name)
		{
			Id = id;
			Name = name;
		}

		public Guid? Id { get; set; }

		public string Name { get; set; }
	}
}
