using System;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.RmsEntityRazorWrappers;

namespace Brarovo.CashServer.Services.Data.PreliminaryOrders
{
    /// <summary>
    /// Interface of the order preliminary order used to need to book delivery.
    /// </summary>
    public interface IPreliminaryOrder: IFrontEntity
    {
        /// <summary>
        /// The time when the preliminary order was created.
        /// </summary>
        DateTime CreateTime { get; }

        /// <summary>
        /// Registered by partner order number.
        /// </summary>
        string Number { get; }

        /// <summary>
        /// The name of the external system who created this order.
        /// </summary>
        string OriginName { get; }

        /// <summary>
        /// Is this order created locally.
        /// </summary>
        bool IsLocal { get; }

        /// <summary>
        /// Id of order owner CC in case of remote delivery partner.
        /// </summary>
        Guid RemoteOwnerId { get; }

        /// <summary>
        /// Id of delivery partner storefront in case of remote delivery partner.
        /// </summary>
        Guid RemoteId { get; }

        /// <summary>
        /// The collection of products of this preliminary order.
        /// </summary>
        ReadOnlyCollection<PreliminaryOrderProductItem> Products { get; }

        /// <summary>
        /// Determines if this order is deleted and should not be shown on the front and back offices.
        /// </summary>
        bool Deleted { get; }
    }
}
