/*
 * Carries two optional durations for an entity keyed by a Guid and round-trips them through .NET
 * runtime serialization. GetObjectData writes Id and both durations under fixed keys, and the
 * private constructor reads the same keys back, giving Id to the Entity base and then restoring
 * each duration, where null stays null.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    internal sealed class FrontDeliverySettings : Entity, IFrontDeliverySettings, ISerializable
    {
        #region Construction

        public FrontDeliverySettings(Guid id) : base(id)
        {
        }

        #endregion

        #region Public properties

        public TimeSpan? CourierDeliveryDuration { get; set; }
        public TimeSpan? SelfServiceDeliveryDuration { get; set; }

        #endregion

        #region Serialization

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            info.AddValue("Id", Id);
            // A null TimeSpan? is stored as null and comes back as an empty TimeSpan?, while a
            // 00:30:00 value comes back as 00:30:00.
            info.AddValue("CourierDeliveryDuration", CourierDeliveryDuration);
            info.AddValue("SelfServiceDeliveryDuration", SelfServiceDeliveryDuration);
        }

        /// <summary>
        /// Formatters find this private constructor by its signature. A missing key makes GetValue
        /// throw SerializationException.
        /// </summary>
        private FrontDeliverySettings(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            CourierDeliveryDuration = (TimeSpan?) info.GetValue("CourierDeliveryDuration", typeof (TimeSpan?));
            SelfServiceDeliveryDuration = (TimeSpan?) info.GetValue("SelfServiceDeliveryDuration", typeof (TimeSpan?));
        }

        #endregion
    }
}
