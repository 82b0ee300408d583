/*
 * Holds one record pairing a courier with a delivery and the time the courier is expected back.
 * The courier identifier is fixed at construction, while the delivery identifier and the return
 * time can be replaced through setters.
 */
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;
using System;
using Brarovo.Framework.Attributes.DI;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [FrontRootEntity]
    public sealed class EstimatedCourierComeBackTime :
        FrontEntity,
        IEstimatedCourierComeBackTime

    {
        private readonly Guid courierId;
        private Guid deliveryId;
        private DateTime comeBackTime;

        /// <summary>
        /// The parameterless constructor leaves the courier identifier as Guid.Empty for good,
        /// since the field is read-only and has no setter.
        /// </summary>
        public EstimatedCourierComeBackTime()
        {}

        /// <summary>
        /// All three values are stored as given, without checks, so an empty Guid or a default
        /// DateTime is accepted.
        /// </summary>
        public EstimatedCourierComeBackTime(Guid courierId, Guid deliveryId, DateTime comeBackTime)
        {
            this.courierId = courierId;
            this.deliveryId = deliveryId;
            this.comeBackTime = comeBackTime;
        }

        public Guid CourierId
        {
            get
            {
                return courierId;
            }
        }

        /// <summary>
        /// Id доставки
        /// </summary>
        public Guid DeliveryId
        {
            get
            {
                return deliveryId;
            }

            set
            {
                deliveryId = value;
            }
        }

        /// <summary>
        /// Предполагаемое время возвращения курьера в ресторан
        /// </summary>
        public DateTime ComeBackTime
        {
            get
            {
                return comeBackTime;
            }

            set
            {
                comeBackTime = value;
            }
        }
    }
}
