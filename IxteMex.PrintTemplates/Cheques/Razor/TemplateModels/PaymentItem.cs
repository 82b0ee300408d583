using System;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMex.PrintTemplates.RmsEntityWrappers;

namespace IxteMex.PrintTemplates.Cheques.Razor.TemplateModels {
    /// <summary>
    /// Detached copy of a payment item. Wrapped entities (payment type, donation type, user,
    /// currency) are shared with the source; the item itself is copied once per
    /// <see cref="CopyContext"/>.
    /// </summary>
    public class PaymentItem : IPaymentItem {
        private readonly decimal sum;
        private readonly IPaymentType type;
        private readonly IDonationType donationType;
        private readonly bool isPrepay;
        private readonly bool isProcessedAsDiscount;
        private readonly bool isPreliminary;
        private readonly bool isProcessedExternally;
        private readonly PaymentItemStatus status;
        private readonly bool failedToRemovePrepayOnStorno;
        private readonly string comment;
        private readonly IUser creditCounteragent;
        private readonly ICurrencyInfo currencyInfo;
        private readonly Guid? guestId;

        protected PaymentItem() {}

        protected PaymentItem([NotNull] CopyContext context, [NotNull] IPaymentItem src) {
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }
            if (src == null) {
                throw new ArgumentNullException(nameof(src));
            }
            this.sum = src.Sum;
            this.type = src.Type;
            this.donationType = src.DonationType;
            this.isPrepay = src.IsPrepay;
            this.isProcessedAsDiscount = src.IsProcessedAsDiscount;
            this.isPreliminary = src.IsPreliminary;
            this.isProcessedExternally = src.IsProcessedExternally;
            this.status = src.Status;
            this.failedToRemovePrepayOnStorno = src.FailedToRemovePrepayOnStorno;
            this.comment = src.Comment;
#pragma warning disable 618
            this.creditCounteragent = src.CreditCounteragent;
#pragma warning restore 618
            this.currencyInfo = src.CurrencyInfo;
            this.guestId = src.GuestId;
        }

        /// <summary>
        /// Copies <paramref name="source"/>, or returns the copy already made in
        /// <paramref name="context"/>; a Braratro network payment keeps its kind.
        /// </summary>
        [CanBeNull, ContractAnnotation("source:null => null; source:notnull => notnull")]
        public static PaymentItem Convert([NotNull] CopyContext context, [CanBeNull] IPaymentItem source) {
            if (context == null) {
                throw new ArgumentNullException(nameof(context));
            }
            if (source == null) {
                return null;
            }
            PaymentItem copy;
            if (context.TryGetCopy(source, out copy)) {
                return copy;
            }
            var braratroNetPaymentItem = source as IBraratroNetPaymentItem;
            if (braratroNetPaymentItem != null) {
                return BraratroNetPaymentItem.Convert(context, braratroNetPaymentItem);
            }
            copy = new PaymentItem(context, source);
            context.Register(source, copy);
            return copy;
        }

        public decimal Sum {
            get { return this.sum; }
        }

        public IPaymentType Type {
            get { return this.type; }
        }

        public IDonationType DonationType {
            get { return this.donationType; }
        }

        public bool IsPrepay {
            get { return this.isPrepay; }
        }

        public bool IsProcessedAsDiscount {
            get { return this.isProcessedAsDiscount; }
        }

        public bool IsPreliminary {
            get { return this.isPreliminary; }
        }

        public bool IsProcessedExternally {
            get { return this.isProcessedExternally; }
        }

        public PaymentItemStatus Status {
            get { return this.status; }
        }

        public bool FailedToRemovePrepayOnStorno {
            get { return this.failedToRemovePrepayOnStorno; }
        }

        public string Comment {
            get { return this.comment; }
        }

        [Obsolete("Используйте ICreditPaymentItem.Counteragent")]
        public IUser CreditCounteragent {
            get { return this.creditCounteragent; }
        }

        public ICurrencyInfo CurrencyInfo {
            get { return this.currencyInfo; }
        }

        public Guid? GuestId {
            get { return this.guestId; }
        }
    }
}
