using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.V10.Data.Kitchen
{
    /// <summary>
    /// Modifier line of a kitchen order, carried by value to plugins. Every property is written
    /// under its own name in GetObjectData and read back under the same name in the private
    /// constructor, so a property added to one side must be added to the other.
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrderModifierItem : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem, ISerializable, IxteMex.Api.Data.Common.IEntity
    {
        /// <summary>
        /// The id goes to the Entity base. It is the only value the object needs at construction;
        /// every other property starts at its default until it is set.
        /// </summary>
        public KitchenOrderModifierItem(Guid id) : base(id)
        {
        }

        #region IOrderModifierItem Members

        // Количество модификатора
        public decimal Amount { get; set; }

        // Признак того, является ли количество модификатора независимым от количества заказанного блюда: если true, то количество модификатора не зависит от количества заказанного блюда, если false - зависит
        public bool AmountIndependentOfParentAmount { get; set; }

        // Признак того, что модификатор скрыт
        public bool IsHidden { get; set; }

        // Модификатор
        public IProduct Product { get; set; }

        #endregion

        #region IKitchenOrderModifierItem Members
        // Кухня, на который отправлен модификатор
        public IRestaurantSection Kitchen { get; set; }

        // Признак, что модификатор помечен на удаление
        public bool Deleted { get; set; }

        // Ожидаемое начало приготовления модификатора
        public DateTime? EstimatedCookingBeginTime { get; set; }

        // Время начала выполнения первого этапа приготовления модификатора
        public DateTime? Processing1BeginTime { get; set; }

        // Время начала выполнения второго этапа приготовления модификатора
        public DateTime? Processing2BeginTime { get; set; }

        // Время начала выполнения третьего этапа приготовления модификатора
        public DateTime? Processing3BeginTime { get; set; }

        // Время начала выполнения четвертого этапа приготовления модификатора
        public DateTime? Processing4BeginTime { get; set; }

        // Время завершения обработки (процесса приготовления, упаковки) модификатора, т.е. всех (если они были) обработок на шаге. Свойство доступно с ревизии 64123.
        public DateTime? ProcessingCompleteTime { get; set; }

        // Время подачи модификатора
        public DateTime? ServeTime { get; set; }

        // Статус обработки модификатора. В ревизиях ниже 64123 возвращает KitchenOrderItemProcessingStatus.Begin, если первый этап обработки модификатора начался, KitchenOrderItemProcessingStatus.Complete - если обработка модификатора закончилась на одном из этапов, KitchenOrderItemProcessingStatus.WaitingStart - во всех остальных случаях.
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

        // Время приготовления модификатора
        public TimeSpan? CookingTime { get; set; }

        // Элемент подогрева
        public bool IsSeparate { get; set; }

        // В блюдах составных типов, указывает на "родительский" модификатор, к которому привязан данный модификатор.
        public Guid BaseOrderModifierId { get; set; }

        // Food quality characteristics. Available since revision 67201;
        public FoodValue FoodValue { get; set; }
        #endregion

        #region ISerializable
        /// <summary>
        /// Для десериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private KitchenOrderModifierItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Every key read here must have been written by GetObjectData. GetValue throws
            // SerializationException for a missing key, so data without one of these names cannot
            // be rebuilt.
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            // Product and Kitchen are interface-typed. The formatter rebuilds whatever concrete
            // serializable type was written, and a null written on the other side comes back as
            // null.
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            this.Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            this.Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            // Nullable times are read as DateTime?, so a stage that never started stays null
            // instead of becoming DateTime.MinValue.
            this.EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
            this.Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
            this.Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
            this.Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
            this.Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
            this.ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
            this.ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            // The status comes back as the enum value that was stored. No check ties it to the
            // stage times read above.
            this.ProcessingStatus = (KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
            this.CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            this.IsSeparate = (bool)info.GetValue("IsSeparate", typeof(bool));
            // An empty Guid round-trips unchanged, so a modifier without a parent keeps
            // Guid.Empty.
            this.BaseOrderModifierId = (Guid)info.GetValue("BaseOrderModifierId", typeof(Guid));

            // FoodValue is read last, matching its place in GetObjectData. Order does not matter
            // to SerializationInfo, but the key must exist in the data.
            this.FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
        }

        /// <summary>
        /// Заполняет SerializationInfo данными, необходимыми для сериализации.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Fail fast with the parameter name rather than a NullReferenceException on the first
            // AddValue.
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            // Id is not a settable property here, so it has to be written explicitly for the
            // deserialization constructor to pass it to the base.
            info.AddValue("Id", Id);
            info.AddValue("Amount", Amount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("IsHidden", IsHidden);
            info.AddValue("Product", Product);
            info.AddValue("Kitchen", this.Kitchen);
            info.AddValue("Deleted", this.Deleted);
            info.AddValue("EstimatedCookingBeginTime", this.EstimatedCookingBeginTime);
            info.AddValue("Processing1BeginTime", this.Processing1BeginTime);
            info.AddValue("Processing2BeginTime", this.Processing2BeginTime);
            info.AddValue("Processing3BeginTime", this.Processing3BeginTime);
            info.AddValue("Processing4BeginTime", this.Processing4BeginTime);
            info.AddValue("ProcessingCompleteTime", this.ProcessingCompleteTime);
            info.AddValue("ServeTime", this.ServeTime);
            info.AddValue("ProcessingStatus", this.ProcessingStatus);
            info.AddValue("CookingTime", this.CookingTime);
            info.AddValue("IsSeparate", this.IsSeparate);
            info.AddValue("BaseOrderModifierId", this.BaseOrderModifierId);

            info.AddValue("FoodValue", this.FoodValue);
        }
        #endregion

        #region IEntity Members

        /// <summary>
        /// Explicit implementation that forwards to the base Id, so the value seen through IEntity
        /// is always the one given at construction.
        /// </summary>
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return base.Id; }
        }

        #endregion
    }
}
