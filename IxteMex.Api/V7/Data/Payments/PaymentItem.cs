extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Payments
{
    /// <summary>
    /// Оплата по заказу
    /// </summary>
    [Serializable]
    internal sealed class PaymentItem : Api.Data.Entity, IPaymentItem, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity, IPaymentItemStub
    {
        #region Constructor

        /// <summary>
        /// Creates a payment under the given id. Sum starts at 0 and the nullable limits start null
        /// until set.
        /// </summary>
        public PaymentItem(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Сумма
        /// </summary>
        public decimal Sum { get; set; }

        /// <summary>
        /// Минимально допустимая сумма данного типа оплаты
        /// </summary>
        public decimal? MinSum { get; set; }

        /// <summary>
        /// Максимально допустимая сумма данного типа оплаты
        /// </summary>
        public decimal? MaxSum { get; set; }

        /// <summary>
        /// Статус (обработан / не обработан)
        /// </summary>
        public PaymentStatus Status { get; set; }

        /// <summary>
        /// Данные, которые используются каждым типом оплаты по-разному
        /// </summary>
        public object AdditionalData { get; set; }

        /// <summary>
        /// Тип оплаты
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType Type { get; set; }

        /// <summary>
        /// Тип пожертвования
        /// </summary>
        public IDonationType DonationType { get; set; }

        /// <summary>
        /// Является ли оплата предварительной
        /// </summary>
        public bool IsPreliminary { get; set; }

        /// <summary>
        /// Является ли оплата внешней
        /// </summary>
        public bool IsExternal { get; set; }

        /// <summary>
        /// Флаг, обозначающий что оплата фискализирована внешним драйвером,
        /// передающим тестовые чеки в FrontPrintCheckExternal.
        /// В этом случае при закрытии чека RMS не будет печатать такой чек,
        /// а будет ждать, когда драйвер выполнит печать фискального документа.
        /// </summary>
        public bool IsFiscalizedExternally { get; set; }

        /// <summary>
        /// Флаг, указывающий на то, что транзакция по данному типу оплаты будет произведена внешним процессингом.
        /// </summary>
        public bool IsProcessedExternally { get; set; }

        /// <summary>
        /// Флаг, указывающий на то, что данная оплата является предоплатой.
        /// </summary>
        public bool IsPrepay { get; set; }

        /// <summary>
        /// Касса, на которой будет проведена оплата. Из-за особенностей работы кэша это свойство должно быть задано!
        /// </summary>
        public IPointOfSale PointOfSale { get; set; }

        /// <summary>
        /// Информация о плательщике банковской картой. Если payment.IsProcessedExternally==false свойство
        /// всегда возвращает значение Null. Если payment.IsProcessedExternally == true, то значение настроек
        /// OrganizationDetailsSettings синхронизируется перед печатью чека и при первой оплате заказа,
        /// но не чаще 1 раза в 24 часа.
        /// </summary>
        public OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// Reflection-only constructor for the formatter. Keys must match those written in
        /// GetObjectData one for one.
        /// </summary>
        private PaymentItem(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Sum = (decimal)info.GetValue("Sum", typeof(decimal));
            // MinSum and MaxSum are nullable. A null written for a missing limit reads back as
            // null, not 0.
            MinSum = (decimal?)info.GetValue("MinSum", typeof(decimal?));
            MaxSum = (decimal?)info.GetValue("MaxSum", typeof(decimal?));
            Status = (PaymentStatus)info.GetValue("Status", typeof(PaymentStatus));
            // AdditionalData is read as a plain object. Whatever concrete type was stored must be
            // serializable and must be loadable on the reading side.
            AdditionalData = info.GetValue("AdditionalData", typeof(object));
            // Type, DonationType, PointOfSale and OrganizationDetailsInfo are rebuilt as nested
            // objects and may each be null.
            Type = (IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType)info.GetValue("Type", typeof(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType));
            DonationType = (IDonationType)info.GetValue("DonationType", typeof(IDonationType));
            IsPreliminary = (bool)info.GetValue("IsPreliminary", typeof(bool));
            IsExternal = (bool)info.GetValue("IsExternal", typeof(bool));
            IsFiscalizedExternally = (bool)info.GetValue("IsFiscalizedExternally", typeof(bool));
            IsProcessedExternally = (bool)info.GetValue("IsProcessedExternally", typeof(bool));
            IsPrepay = (bool)info.GetValue("IsPrepay", typeof(bool));
            // The property comment requires PointOfSale to be set. Deserialization still accepts
            // null here and does not enforce that.
            PointOfSale = (IPointOfSale)info.GetValue("PointOfSale", typeof(IPointOfSale));
            OrganizationDetailsInfo = (OrganizationDetailsInfo)info.GetValue("OrganizationDetailsInfo", typeof(OrganizationDetailsInfo));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before writing.
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Sum", Sum);
            info.AddValue("MinSum", MinSum);
            info.AddValue("MaxSum", MaxSum);
            info.AddValue("Status", Status);
            // Every object stored here becomes part of the serialized graph. A non-serializable
            // value makes the whole payment fail to serialize.
            info.AddValue("AdditionalData", AdditionalData);
            info.AddValue("Type", Type);
            info.AddValue("DonationType", DonationType);
            info.AddValue("IsPreliminary", IsPreliminary);
            info.AddValue("IsExternal", IsExternal);
            info.AddValue("IsFiscalizedExternally", IsFiscalizedExternally);
            info.AddValue("IsProcessedExternally", IsProcessedExternally);
            info.AddValue("IsPrepay", IsPrepay);
            // PointOfSale is written as the full object, so its implementation must be
            // serializable too.
            info.AddValue("PointOfSale", PointOfSale);
            info.AddValue("OrganizationDetailsInfo", OrganizationDetailsInfo);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Explicit IEntity.Id returns the base Id written under "Id".
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
