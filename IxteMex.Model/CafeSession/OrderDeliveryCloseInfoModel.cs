/*
 * Close-session entry for one delivery. It keeps the delivery and its status for the life of the
 * object and starts out neither marked for closing nor editable.
 */
using System;
using IxteMex.Common.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CafeSession;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;

namespace IxteMex.Model.CafeSession
{
    internal class OrderDeliveryCloseInfoModel : OrderBaseCloseInfoModel, IOrderDeliveryCloseInfoModel
    {
        private readonly OrderDeliveryCloseInfoStatus status;

        private readonly IDeliveryInfoModel delivery;

        /// <summary>
        /// The constructor is protected, so instances come only from subclasses that supply a fixed
        /// status; a null delivery throws before any state is set.
        /// </summary>
        protected OrderDeliveryCloseInfoModel(IDeliveryInfoModel delivery, OrderDeliveryCloseInfoStatus status)
        {
            if (delivery == null)
                throw new ArgumentNullException(nameof(delivery));

            this.delivery = delivery;
            this.status = status;

            IsToClose = false;
            IsEditable = false;
        }

        public IDeliveryInfoModel Delivery
        {
            get { return delivery; }
        }

        public OrderDeliveryCloseInfoStatus Status
        {
            get { return status; }
        }
    }
}
