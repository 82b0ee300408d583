/*
 * Holds a service fee loaded from its RMS counterpart. ConvertFrom copies its name, resolves its
 * account and the products mapped to each discount type through the deserialization context, and
 * translates the RMS strategy into a ServiceFeeStrategyMode. The getters expose these values and
 * stay empty until ConvertFrom has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common.Extensions;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data.Entities.CashServerEntities
{
    /// <summary>
    /// Сервисный сбор.
    /// </summary>
    public sealed class ServiceFee : PrintingAgentDevice, IRmsAssignable<Brarovo.Data.ServiceFee>, IServiceFee
    {
        private LocalizableString name;

        /// <summary>
        /// The attribute names the default concrete key and value types for entries of this
        /// interface-typed dictionary.
        /// </summary>
        [DefaultDictionaryEntryTypes(
            DefaultKeyType = typeof(ServiceFeeDiscountType),
            DefaultValueType = typeof(Product))]
        private Dictionary<IBaseDiscountType, IProduct> discountTypeToService;

        private ServiceFeeStrategyMode strategy;
        private Account account;

        public string Name
        {
            get { return name.Value; }
        }

        /// <summary>
        /// Returns the internal dictionary itself, typed as read-only; it is null before
        /// ConvertFrom runs.
        /// </summary>
        public IReadOnlyDictionary<IBaseDiscountType, IProduct> DiscountTypeToService
        {
            get { return discountTypeToService; }
        }

        public ServiceFeeStrategyMode Strategy
        {
            get { return strategy; }
        }

        public IAccount Account
        {
            get { return account; }
        }

        #region Implementation of IRmsAssignable
        public void ConvertFrom(Brarovo.Data.ServiceFee source, IDeserializationContext cache)
        {
            ReadPersistedEntityFields(source);

            name = LocalizableString.FromLocalizableValue(source.Name);
            strategy = ConvertServiceFeeStrategy(source.Strategy);
            account = cache.GetServerEntityFor<Account, Brarovo.Data.Account>(source.Account);
            // Each source key is replaced by its server discount type; if two source keys resolve
            // to the same server object, ToDictionary throws ArgumentException.
            discountTypeToService = source.ServiceByDiscountType
                .ToDictionary<KeyValuePair<Brarovo.Data.DiscountType, Brarovo.Data.Product>, IBaseDiscountType, IProduct>(
                    kvp => cache.GetBaseServerEntityFor<BaseDiscountType>(kvp.Key), 
                    kvp => cache.GetServerEntityForIfNotNull<Product, Brarovo.Data.Product>(kvp.Value));
        }

        /// <summary>
        /// Maps the three known RMS strategies one to one, for example SERVICE_CHARGE becomes
        /// ServiceCharge. Any other value throws ArgumentOutOfRangeException, which aborts
        /// ConvertFrom before the account and the dictionary are set.
        /// </summary>
        private static ServiceFeeStrategyMode ConvertServiceFeeStrategy(Brarovo.Data.ServiceFeeStrategy serviceFeeStrategy)
        {
            if (serviceFeeStrategy == Brarovo.Data.ServiceFeeStrategy.ROUNDING_DOWN)
            {
                return ServiceFeeStrategyMode.RoundingDownOrderSum;
            }

            if (serviceFeeStrategy == Brarovo.Data.ServiceFeeStrategy.SERVICE_CHARGE)
            {
                return ServiceFeeStrategyMode.ServiceCharge;
            }

            if (serviceFeeStrategy == Brarovo.Data.ServiceFeeStrategy.ROUNDING_PRICE_PER_UNIT)
            {
                return ServiceFeeStrategyMode.RoundingPricePerUnit;
            }

            throw new ArgumentOutOfRangeException(nameof(serviceFeeStrategy), serviceFeeStrategy, "Value not supported.");
        }
        #endregion
    }
}
