/*
 * Immutable pair of an optional Guid and a name that fulfils the courier service contract; the
 * constructor stores both exactly as given, null included.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class DeliveryExternalCourierService : IDeliveryExternalCourierService
    {
        public Guid? Id { get; }
        public string Name { get; }

        public DeliveryExternalCourierService(Guid? id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
