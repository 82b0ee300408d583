/*
 * Holds the outputs of one conversion pass in readonly fields that are created up front, so
 * callers fill them in place with no null checks. The fields cannot be reassigned, but their
 * contents can change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Delivery.Validation;

namespace IxteMex.Api.Delivery
{
	internal sealed class ServerEntitiesConvertResult
	{
		public readonly IList<DeliveryOrderDto> UnupdatedDeliveries = new List<DeliveryOrderDto>();
		public readonly Collection<Guid> ConvertedCustomersIdInCache = new Collection<Guid>();
		public readonly Collection<Guid> ConvertedStreetsIdInCache = new Collection<Guid>();
		/// <summary>
		/// This is a Dictionary, so adding the same order id twice throws.
		/// </summary>
		public readonly Dictionary<Guid, int> ConvertedOrdersCache = new Dictionary<Guid, int>();
        public readonly Collection<InvalidDelivery> InvalidDeliveries = new Collection<InvalidDelivery>();
    }
}
