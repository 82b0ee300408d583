/*
 * Joins the server-entity contract with the shared delivery restrictions contract, adding a
 * default delivery duration and an account for the delivery service product.
 */
using System;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// The base interface is written with its full namespace because it has the same name as this
    /// one.
    /// </summary>
    public interface IDeliveryRestrictions : IServerEntity, Brarovo.Common.Services.DeliveryServices.Restrictions.IDeliveryRestrictions
    {
        TimeSpan DefaultDeliveryDuration { get; }        

        IAccount AccountDeliveryServiceProduct { get; }
    }
}
