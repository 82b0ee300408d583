/*
 * Wraps a base payment type with its own document processing: ConvertFrom resolves the base type,
 * copy count, document type with its store, customer and type settings, and an optional
 * conception. Most payment behaviour, such as change, sums, transaction type, group, method and
 * cheque printing, is forwarded to the base type, while this type never combines with other
 * payments and creates no donation transactions. Transactions and payment items built by the base
 * type are re-stamped with this instance, so later code sees the configurable type rather than the
 * base. Since most members read basePaymentType, ConvertFrom must run before they are used.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.PaymentSystem
{
    /// <summary>
    /// Платежный тип со своим процессом обработки.
    /// </summary>
    public sealed class ConfigurablePaymentType : PaymentType, IRmsAssignable<Brarovo.Data.ConfigurablePaymentType>, IConfigurablePaymentType
    {
        /// <summary>
        /// Set only in ConvertFrom; the forwarding members dereference it without a null check.
        /// </summary>
        private PaymentType basePaymentType;
        private DocumentType documentType;
        private Data.Conception conception;
        private IStoreSelectionSettings sourceStoreSelectionSettings;
        private IStoreSelectionSettings destinationStoreSelectionSettings;
        private ICustomerSelectionSettings destinationCustomerSelectionSettings;
        private IDocumentTypeSettings documentTypeSettings;

        /// <summary>
        /// Stays 1 until ConvertFrom copies the source's value.
        /// </summary>
        public int DocCopiesCount { get; private set; } = 1;

        public override IPaymentType BaseType
        {
            get { return basePaymentType; }
        }

        /// <summary>
        /// This and the similar members below just return the base type's current value, so they
        /// follow whatever the base type reports.
        /// </summary>
        public override bool CanGiveChange => basePaymentType.CanGiveChange;

        public override bool CanDisplayChange => basePaymentType.CanDisplayChange;

        public IPaymentType BasePaymentType => basePaymentType;

        public override TransactionType TransactionType => basePaymentType.TransactionType;

        public override PaymentGroup PaymentGroup => basePaymentType.PaymentGroup;

        public override IPaymentMethod PaymentMethod => basePaymentType.PaymentMethod;

        /// <summary>
        /// Always false, unlike the forwarded members, so this type cannot be combined with other
        /// payments whatever the base type allows.
        /// </summary>
        public override bool Combinable => false;

        public override bool SetExactSum => basePaymentType.SetExactSum;

        public override bool PrintCheque => basePaymentType.PrintCheque;

        public override bool PrintNonFiscalCheque => basePaymentType.PrintNonFiscalCheque;

        public DocumentType DocumentType => documentType;

        public IConception Conception => conception;

        public IStoreSelectionSettings SourceStoreSelectionSettings => sourceStoreSelectionSettings;

        public IStoreSelectionSettings DestinationStoreSelectionSettings => destinationStoreSelectionSettings;

        public ICustomerSelectionSettings DestinationCustomerSelectionSettings => destinationCustomerSelectionSettings;

        public IDocumentTypeSettings DocumentTypeSettings => documentTypeSettings;

        public override decimal CheckSum(
            decimal value,
            IPaymentItem paymentItem,
            IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes)
        {
            return basePaymentType.CheckSum(value, paymentItem, order, discounts, orderPrices, orderTaxes);
        }

        public override decimal GetSpecialExactSum(
            decimal currentSum,
            decimal maxNonCashSum,
            IPaymentItem paymentItem,
            IBaseOrder order,
            IReadOnlyCollection<IAppliedDiscountItem> discounts,
            IOrderPrices orderPrices,
            IOrderTaxes orderTaxes) =>
                basePaymentType.GetSpecialExactSum(
                    currentSum,
                    maxNonCashSum,
                    paymentItem,
                    order,
                    discounts,
                    orderPrices,
                    orderTaxes);

        public override IOrderPaymentTransaction AddCloseInfoEntry(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
            // The base type builds the entry; a null result is returned as is, but the document
            // payment item is still set on the close parameters.
            var result = basePaymentType.AddCloseInfoEntry(orderBuilder, closeParameters, paymentItem);

            if (result != null)
                result.PaymentType = this;

            // This runs after the entry is created, so the close parameters receive the payment
            // item whether or not the base type returned an entry.
            SetDocumentPaymentItem(closeParameters, paymentItem);

            return result;
        }

        public override void SetDocumentPaymentItem(IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
            closeParameters.SetDocumentPaymentItem(paymentItem);
        }

        public override IOrderPaymentTransaction CreatePaymentTransaction(IBaseOrderBuilder orderBuilder, IOrderCloseParameters closeParameters, IPaymentItem paymentItem)
        {
            var result = basePaymentType.CreatePaymentTransaction(orderBuilder, closeParameters, paymentItem);

            // Replacing the base type with this instance makes the transaction point at the
            // configurable type; the prepay and closed-prepay methods below do the same.
            result.PaymentType = this;

            return result;
        }

        public override IOrderPrepayTransaction CreatePrepayTransaction(IOrderPrepayInfo evt, IPaymentItem prepayItem, ICashRegister cashRegister)
        {
            var result = basePaymentType.CreatePrepayTransaction(evt, prepayItem, cashRegister);

            result.PaymentType = this;

            return result;
        }

        public override IOrderPrepayClosedTransaction CreatePrepayClosedTransaction(
            IPaymentItem prepayItem,
            IUser cashier,
            ICafeSession cafeSession,
            Guid orderId,
            ICashRegister cashRegister,
            ICashDrawer externalCashDrawer)
        {
            var result = basePaymentType.CreatePrepayClosedTransaction(prepayItem, cashier, cafeSession, orderId, cashRegister, externalCashDrawer);

            result.PaymentType = this;

            return result;
        }

        /// <summary>
        /// Always null: this payment type yields no donation transaction, whatever the base type
        /// does.
        /// </summary>
        public override IOrderDonationTransaction CreateDonationTransaction(
            IPaymentItem item,
            IUser cashier,
            ICafeSession cafeSession,
            Guid orderId) => null;

        public override IPaymentItem GetPaymentItem(Guid? guestId)
        {
            var result = basePaymentType.GetPaymentItem(guestId);
            // The item comes from the base type, so SetRealType records this instance as its
            // actual type.
            result.SetRealType(this);
            return result;
        }

        #region Converter Methods

        protected override Brarovo.Data.PaymentType CreatePaymentType()
        {
            // The data object gets the base type's persisted form from its own GetRmsPaymentType
            // and null as the last argument; WriteFields then copies the remaining fields.
            var result = new Brarovo.Data.ConfigurablePaymentType(Id, new LocalizableValue(Name), PaymentGroup, BaseType.GetRmsPaymentType(), null);
            WriteFields(result);
            return result;
        }

        public override Brarovo.Data.PaymentType GetRmsPaymentType()
        {
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.ConfigurablePaymentType>();
        }

        public void ConvertFrom(Brarovo.Data.ConfigurablePaymentType source, IDeserializationContext cache)
        {
            // Common payment type fields are read first, then the base type is resolved through
            // the same deserialization cache.
            ReadPaymentTypeFields(source, cache);
            basePaymentType = GetPaymentTypeFor(source.BasePaymentType, cache);
            DocCopiesCount = source.DocCopiesCount;
            // ConvertDocumentProcessor returns the document type and fills the four settings
            // fields through out parameters; the source's Deleted flag is passed along with the
            // processor.
            documentType = ServerEntity.Services.Documents.ConvertDocumentProcessor(
                source.DocumentProcessor,
                cache,
                source.Deleted,
                out sourceStoreSelectionSettings,
                out destinationStoreSelectionSettings,
                out destinationCustomerSelectionSettings,
                out documentTypeSettings);
            // Only the processors derived from AbstractDocumentProcessor carry a conception.
            conception = cache.GetServerEntityForIfNotNull<Data.Conception, Brarovo.Data.Conception>((source.DocumentProcessor as AbstractDocumentProcessor)?.Conception);
        }

        #endregion
    }
}
