/*
 * Keeps a caller-owned dictionary that maps delivery order ids to rides in step with a stream of
 * ride changes, and maps streams of street and customer entities to API street and client objects
 * through a projector.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMex.Api.V9.Data;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class NotificationService : MarshalByRefObject, INotificationService
    {
        /// <summary>
        /// Only Item1 (the order id) and Item2 (the current ride) are read, and no lock is taken
        /// around the dictionary; disposing the returned subscription stops the updates.
        /// </summary>
        private static IDisposable TrackDeliveryOrderRides(IObservable<ValueTuple<Guid, Brarovo.CashServer.Services.Data.Ride, Brarovo.CashServer.Services.Data.Ride, int>> rideChanges, Dictionary<Guid, Brarovo.CashServer.Services.Data.Ride> deliveryOrderIdToRideMapping)
        {
            return rideChanges.Subscribe(x =>
            {
                // A null current ride deletes the entry, and removing an id that is not present
                // does nothing.
                if (x.Item2 != null)
                {
                    deliveryOrderIdToRideMapping[x.Item1] = x.Item2;
                    return;
                }
                deliveryOrderIdToRideMapping.Remove(x.Item1);
            });
        }

        private static IObservable<IxteMexApiV9::IxteMex.Api.Data.Brd.IStreet> ProjectStreets(IObservable<IStreetEntity> streetEntities, Projector projector)
        {
            // The mapping is lazy, so the projector runs once for each entity delivered to each
            // subscriber.
            return streetEntities.Select(e => projector.CreateFrom(e));
        }

        private static IObservable<IClient> ProjectClients(IObservable<ICustomerEntity> customerEntities, Projector projector)
        {
            return customerEntities.Select(e => projector.CreateFrom(e));
        }
    }
}
