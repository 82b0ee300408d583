/*
 * Pairs an outside courier service with a courier for .NET custom serialization. Both members are
 * interface-typed, so the formatter stores whatever concrete objects were assigned, with their own
 * fields, and those types must be serializable.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V7.Data.Brd
{
    [Serializable]
    internal sealed class ExternalCourierServiceData: IExternalCourierServiceData, ISerializable
    {
        public ExternalCourierServiceData()
        {
        }

        public IExternalCourierService Service { get; set; }

        public IExternalCourier Courier { get; set; }

        private ExternalCourierServiceData(SerializationInfo info, StreamingContext context)
        {
            // The casts require the stored objects to implement these interfaces. A null entry
            // comes back as null.
            Service = (IExternalCourierService) info.GetValue("Service", typeof(IExternalCourierService));
            Courier = (IExternalCourier) info.GetValue("Courier", typeof(IExternalCourier));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Service", Service);
            info.AddValue("Courier", Courier);
        }
    }
}
