/*
 * Carries the state of one kitchen order modifier: its amount, product, kitchen section, a
 * nullable timestamp for each processing stage, the processing status and the id of a base
 * modifier. The class builds on Entity for its Guid identity. GetObjectData writes the Id and
 * every property under its own name. The private constructor passes the stored Id to the Entity
 * base and then reads the rest back, so the two key lists must match exactly.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V10Preview2.Data.Kitchen
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Модификатор блюда
    /// </summary>
    [Serializable]
    sealed class KitchenOrderModifierItem : Entity, IKitchenOrderModifierItem, ISerializable, IEntity
    {
        /// <summary>
        /// Конструктор объекта
        /// </summary>
        /// <param name="id">Идентификатор объекта</param>
        public KitchenOrderModifierItem(Guid id) : base(id)
        {
        }

        /// <inheritdoc/>
        public decimal Amount { get; set; }

        /// <inheritdoc/>
        public bool AmountIndependentOfParentAmount { get; set; }

        /// <inheritdoc/>
        public bool IsHidden { get; set; }

        /// <inheritdoc/>
        public IProduct Product { get; set; }

        /// <inheritdoc/>
        public IRestaurantSection Kitchen { get; set; }

        /// <inheritdoc/>
        public bool Deleted { get; set; }

        /// <inheritdoc/>
        public DateTime? EstimatedCookingBeginTime { get; set; }

        /// <inheritdoc/>
        public DateTime? Processing1BeginTime { get; set; }

        /// <inheritdoc/>
        public DateTime? Processing2BeginTime { get; set; }

        /// <inheritdoc/>
        public DateTime? Processing3BeginTime { get; set; }

        /// <inheritdoc/>
        public DateTime? Processing4BeginTime { get; set; }

        /// <inheritdoc/>
        public DateTime? ProcessingCompleteTime { get; set; }

        /// <inheritdoc/>
        public DateTime? ServeTime { get; set; }

        /// <inheritdoc/>
        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

        /// <inheritdoc/>
        public TimeSpan? CookingTime { get; set; }

        /// <inheritdoc/>
        public bool IsSeparate { get; set; }

        /// <inheritdoc/>
        public Guid BaseOrderModifierId { get; set; }

        /// <inheritdoc />
        public FoodValue FoodValue { get; set; }

        #region Сериализация и десериализация

        /// <summary>
        /// Only callers granted the SerializationFormatter permission may link to this method; a
        /// null info throws ArgumentNullException before anything is written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Id belongs to Entity and comes back through the base constructor call, not by
            // assignment.
            info.AddValue("Id", Id);
            info.AddValue("Amount", Amount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("IsHidden", IsHidden);
            // Product and Kitchen are written as object references, so their runtime types are
            // serialized into the same graph and must be serializable; a null Kitchen stays null.
            info.AddValue("Product", Product);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("Deleted", Deleted);
            // Each stage time is a nullable DateTime: a stage not yet reached is stored and read
            // back as null, while a set time such as 12:05 is boxed as a plain DateTime and
            // unboxes into DateTime? with its value intact.
            info.AddValue("EstimatedCookingBeginTime", EstimatedCookingBeginTime);
            info.AddValue("Processing1BeginTime", Processing1BeginTime);
            info.AddValue("Processing2BeginTime", Processing2BeginTime);
            info.AddValue("Processing3BeginTime", Processing3BeginTime);
            info.AddValue("Processing4BeginTime", Processing4BeginTime);
            info.AddValue("ProcessingCompleteTime", ProcessingCompleteTime);
            info.AddValue("ServeTime", ServeTime);
            // ProcessingStatus is boxed as its enum type and cast straight back, so the stored
            // number is kept even if it names no defined member.
            info.AddValue("ProcessingStatus", ProcessingStatus);
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("IsSeparate", IsSeparate);
            // BaseOrderModifierId is a plain Guid, so an unset id round-trips as Guid.Empty rather
            // than null.
            info.AddValue("BaseOrderModifierId", BaseOrderModifierId);
            info.AddValue("FoodValue", FoodValue);
        }

        /// <summary>
        /// Called by the formatter through reflection. The Id is read inside the base call because
        /// the Entity constructor runs before this body; each later GetValue throws
        /// SerializationException if its key is missing.
        /// </summary>
        KitchenOrderModifierItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            IsHidden = (bool)info.GetValue("IsHidden", typeof(bool));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
            Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
            Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
            Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
            Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
            ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
            ServeTime = (DateTime?)info.GetValue("ServeTime", typeof(DateTime?));
            ProcessingStatus = (KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            IsSeparate = (bool)info.GetValue("IsSeparate", typeof(bool));
            BaseOrderModifierId = (Guid)info.GetValue("BaseOrderModifierId", typeof(Guid));
            FoodValue = (FoodValue)info.GetValue("FoodValue", typeof(FoodValue));
        }

        #endregion

        /// <summary>
        /// Explicit IEntity.Id implementation forwarding to the Id held by Entity.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
