/*
 * Read-only contract for an external courier service: a nullable Guid and a name.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public interface IDeliveryExternalCourierService
    {
        Guid? Id { get; }

        string Name { get; }
    }
}
