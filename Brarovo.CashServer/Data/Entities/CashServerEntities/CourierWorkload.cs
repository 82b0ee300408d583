/*
 * Immutable pair of a courier and the number of deliveries assigned to that courier. It is built
 * on the cash server and turned back into the data-layer CourierWorkload through ConvertTo, which
 * also converts the courier.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Attributes;
using Brarovo.Framework.Data;
using BrarovoData = Brarovo.Data;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    [CashServerDataClass]
    public sealed class CourierWorkload : ICourierWorkload, IRmsCompatible<BrarovoData.CourierWorkload>
    {
        private readonly CashServerData.IUser courier;
        private readonly int deliveriesCount;

        public CourierWorkload(CashServerData.IUser courier, int deliveriesCount)
        {
            // A null courier is rejected. deliveriesCount is stored exactly as given, with no
            // range check.
            if (courier == null)
                throw new ArgumentNullException("courier");

            this.courier = courier;
            this.deliveriesCount = deliveriesCount;
        }

        #region ICourierWorkload Members

        public CashServerData.IUser Courier
        {
            get { return courier; }
        }

        public int DeliveriesCount
        {
            get { return deliveriesCount; }
        }

        #endregion
 
        public BrarovoData.CourierWorkload ConvertTo()
        {
            // The courier is converted through its own ConvertTo. The constructor guarantees it is
            // not null at this point.
            return new BrarovoData.CourierWorkload(Courier.ConvertTo(), DeliveriesCount);
        }
    }
}
