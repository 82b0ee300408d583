/*
 * Holds two optional warning durations, one for courier delivery and one for self-service, on an
 * Entity keyed by a Guid. It serializes them together with the id through GetObjectData and the
 * private constructor.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMex.Api.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

    /// <summary>
    /// Настройки доставки на фронте
    /// </summary>
    [Serializable]
    internal sealed class FrontDeliverySettings : Entity, IFrontDeliverySettings, ISerializable
    {
        /// <summary>
        /// Passes the id to Entity; both durations start as null.
        /// </summary>
        public FrontDeliverySettings(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Определяет время показа разницы в доставке с нормативом (время для отображения предупреждения)
        /// </summary>
        public TimeSpan? CourierDeliveryDuration { get; set; }

        /// <summary>
        /// Определяет время показа разницы в доставке с нормативом (время для отображения предупреждения)
        /// </summary>
        public TimeSpan? SelfServiceDeliveryDuration { get; set; }

        /// <summary>
        /// Reads "Id" first, inside the base call. Every key must match one written by
        /// GetObjectData, or GetValue throws SerializationException.
        /// </summary>
        private FrontDeliverySettings(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // A null duration written by GetObjectData is read back as null, so an unset value
            // stays unset across a round trip.
            CourierDeliveryDuration = (TimeSpan?)info.GetValue("CourierDeliveryDuration", typeof(TimeSpan?));
            SelfServiceDeliveryDuration = (TimeSpan?)info.GetValue("SelfServiceDeliveryDuration", typeof(TimeSpan?));
        }

        /// <summary>
        /// Immediate callers need the SerializationFormatter permission; a null info throws
        /// ArgumentNullException.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The id must be written under "Id" because the private constructor reads that key for
            // the base constructor.
            info.AddValue("Id", Id);
            info.AddValue("CourierDeliveryDuration", CourierDeliveryDuration);
            info.AddValue("SelfServiceDeliveryDuration", SelfServiceDeliveryDuration);
        }

        #region Implementation of IEntity

        /// <summary>
        /// The explicit IEntity.Id of the aliased interface returns the inherited Id, so both views
        /// report the same Guid.
        /// </summary>
        Guid IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity.Id
        {
            get
            {
                return Id;
            }
        }

        #endregion
    }
}
