using System;

using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.PaymentSystem.BraratroCard51
{
    /// <summary>
    /// Non-cash payment type for BraratroCard51 that converts to and from the RMS database entity of
    /// the same name.
    /// </summary>
    public sealed class BraratroCard51PaymentType : NonCashPaymentType, IRmsAssignable<Brarovo.Data.BraratroCard51PaymentType>, IBraratroCard51PaymentType
    {
        /// <summary>
        /// Получить объекс для базы данных RMS. Необходим при сохранении в базу банных типа оплаты.
        /// </summary>
        /// <returns>Объект для базы данных RMS.</returns>
        public override Brarovo.Data.PaymentType GetRmsPaymentType()
        {
            // Only the common persisted fields are written; this type adds no fields of its own.
            return this.CreatePersistedEntityWithCommonFields<Brarovo.Data.BraratroCard51PaymentType>();
        }

        /// <summary>
        /// Сконвертировать из объекта, полученного из базы данных RMS.
        /// </summary>
        /// <param name="source">Объект, полученный из базы данных RMS.</param>
        /// <param name="cache">Контекст десериализации.</param>
        void IRmsAssignable<Brarovo.Data.BraratroCard51PaymentType>.ConvertFrom(Brarovo.Data.BraratroCard51PaymentType source, Framework.Common.XmlSerialization.DeserializationContexts.IDeserializationContext cache)
        {
            ConvertFrom(source, cache);
        }

        /// <summary>
        /// guestId is ignored; every call makes a new item with a fresh id, zero sum and no
        /// authorization data.
        /// </summary>
        public override IPaymentItem GetPaymentItem(Guid? guestId) 
            => Services.DataFactory.CreateBraratroCard51PaymentItem(Guid.NewGuid(), this, null);
    }
}
