/*
 * Links one payment type to the account that receives tips paid with it, and to whether the front
 * shows it; DonationType builds one per non-deleted source info.
 */
using System;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.PaymentSystem
{
    public sealed class DonationPaymentInfo
    {
        [DefaultType(typeof(PaymentType))]
        public IPaymentType PaymentType { get; private set; }

        [DefaultType(typeof(Data.Account))]
        public IAccount Account { get; private set; }

        /// <summary>
        /// False is the default and is then left out of serialized output.
        /// </summary>
        [DontSerializeIfDefaultValue]
        public bool VisibleOnFront { get; private set; }

        private DonationPaymentInfo()
        {
        }

        public DonationPaymentInfo(Brarovo.Data.TipsPaymentInfo source, IDeserializationContext cache)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Both the payment type and the account are resolved through the deserialization
            // cache; a null source throws before either lookup.
            PaymentType = global::Brarovo.CashServer.PaymentSystem.PaymentType.GetPaymentTypeFor(source.PaymentType, cache);
            Account = cache.GetServerEntityFor<Data.Account, Brarovo.Data.Account>(source.Account);
            VisibleOnFront = source.VisibleOnFront;
        }
    }
}
