/*
 * Describes one external courier service by an optional id and a name.
 */
using System;

namespace IxteMex.Api.Delivery
{
	internal interface IDeliveryExternalCourierServiceWrapper
	{
		Guid? Id { get; set; }

		string Name { get; set; }
	}
}
