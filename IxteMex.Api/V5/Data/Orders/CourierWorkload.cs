/*
 * Pairs a courier user with a deliveries count and round-trips both through .NET runtime
 * serialization. GetObjectData writes them under the keys "Courier" and "DeliveriesCount", and the
 * private constructor reads the same keys back.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.V5.Data.Security;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;

namespace IxteMex.Api.V5.Data.Orders
{
    [Serializable]
    internal sealed class CourierWorkload : ICourierWorkload, ISerializable
    {
        public CourierWorkload() { }

        #region ICourierWorkload Members

        public IUser Courier { get; set; }

        public int DeliveriesCount { get; set; }

        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Courier", Courier);
            info.AddValue("DeliveriesCount", DeliveriesCount);
        }

        private CourierWorkload(SerializationInfo info, StreamingContext context)
        {
            // The courier is stored by reference, so the formatter also writes whatever object
            // implements IUser; a courier that was never set is stored as null and comes back as
            // null.
            Courier = (IUser) info.GetValue("Courier", typeof (IUser));
            DeliveriesCount= (int) info.GetValue("DeliveriesCount", typeof (int));
        }

        #endregion
    }
}
