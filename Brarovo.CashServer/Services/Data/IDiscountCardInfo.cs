/*
 * Card information: number, owner, discount type and client price category. It creates a discount
 * item for a source, auth data and optional customer id, finds customers by card number, and
 * converts to Brarovo.Data.DiscountCard.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Data;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;
using Brarovo.Framework.Common.CardProcessor;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Информация о дисконтной карте
    /// </summary>
    public interface IDiscountCardInfo : ICardInfo
    {
        string Card { get; }

        string OwnerName { get; }

        ICardDiscountType Type { get; }

        IClientPriceCategory PriceCategory { get; }

        /// <summary>
        /// customerId is nullable, so a discount item can be created without a customer.
        /// </summary>
        IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData, Guid? customerId);

        IEnumerable<ICustomerEntity> GetAllCustomersByCardNumber();
        DiscountCard ConvertTo();
    }
}
