using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using DomainEntities = Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Класс, описывающий связь типа платежа и типа скидки. <b>Важно!</b> Класс является подтипом <c>ServerEntity</c>, 
    /// поэтому не может иметь ссылки на другие серверные сущности - только на RMS-овые!
    /// </summary>
    [ServerRootEntity]
    public sealed class PaymentTypeDiscountConstraint : ServerEntity, IRmsAssignable<DomainEntities.PaymentTypeDiscountConstraint>, IPaymentTypeDiscountConstraint
    {
        /// <summary>
        /// Only ids are stored, because this server entity may hold references to RMS entities but
        /// not to other server entities.
        /// </summary>
        private Guid discountTypeId;
        private Guid paymentTypeId;
        private bool unbound;

        #region Implementation of IPaymentTypeDiscountConstraint

        /// <summary>
        /// Id типа скидки.
        /// </summary>
        public Guid DiscountTypeId
        {
            get { return discountTypeId; }
        }

        /// <summary>
        /// Id типа платежа.
        /// </summary>
        public Guid PaymentTypeId
        {
            get { return paymentTypeId; }
        }

        /// <summary>
        /// Данный тип скидки может быть применен к любому типу платежа.
        /// </summary>
        public bool Unbound
        {
            get { return unbound; }
        }

        public void ConvertFrom(DomainEntities.PaymentTypeDiscountConstraint source, IDeserializationContext cache)
        {
            // ReSharper disable PossibleNullReferenceException
            ReadPersistedEntityFields(source);
            // When unbound is true the type applies to any payment type, whatever the stored
            // payment type id.
            unbound = source.Unbound;
            // DiscountType and PaymentType are expected to be set in the source; a null one throws
            // here.
            discountTypeId = source.DiscountType.Id;
            paymentTypeId = source.PaymentType.Id;
            // ReSharper restore PossibleNullReferenceException
        }

        #endregion

		public PaymentTypeDiscountConstraint() { }
    }
}
