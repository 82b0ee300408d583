/*
 * Serializable kitchen-side modifier entity holding several groups of data. It stores an amount
 * and whether that amount is independent of the parent's, plus the product, the kitchen section
 * and a deleted flag. It also has nullable times for estimated cooking start, four processing
 * stages, completion and serving, a processing status, an optional cooking time, a separate flag
 * and a base order modifier id. GetObjectData writes seventeen keys and the private constructor
 * reads them back, Id first through the base call. KitchenOrderCompoundItemComponent can hold such
 * items in its Modifiers list.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V7.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrderModifierItem : Entity, IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderModifierItem, ISerializable, IEntity
    {
        public KitchenOrderModifierItem(Guid id)
            : base(id)
        {
        }

        public decimal Amount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        /// <summary>
        /// Kitchen is an object reference, so the restaurant section is serialized in full
        /// alongside the item.
        /// </summary>
        public IRestaurantSection Kitchen { get; set; }

        public bool Deleted { get; set; }

        /// <summary>
        /// The time properties are nullable. An unset one is written as null and reads back without
        /// a value, so null and any real DateTime stay distinct after a round trip.
        /// </summary>
        public DateTime? EstimatedCookingBeginTime { get; set; }

        public DateTime? Processing1BeginTime { get; set; }

        public DateTime? Processing2BeginTime { get; set; }

        public DateTime? Processing3BeginTime { get; set; }

        public DateTime? Processing4BeginTime { get; set; }

        public DateTime? ProcessingCompleteTime { get; set; }

        public DateTime? ServeTime { get; set; }

        public IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

        public TimeSpan? CookingTime { get; set; }

        public bool IsSeparate { get; set; }

        /// <summary>
        /// This is a bare Guid rather than an object reference, so serializing the item does not
        /// pull in the base modifier itself.
        /// </summary>
        public Guid BaseOrderModifierId { get; set; }

        /// <summary>
        /// Key strings here must stay identical to those in GetObjectData. Renaming a property is
        /// harmless, but renaming a key makes streams written under the old name throw
        /// SerializationException when read.
        /// </summary>
        private KitchenOrderModifierItem(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Amount = (decimal)info.GetValue("Amount", typeof(decimal));
            AmountIndependentOfParentAmount = (bool)info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            Kitchen = (IRestaurantSection)info.GetValue("Kitchen", typeof(IRestaurantSection));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            EstimatedCookingBeginTime = (DateTime?)info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
            Processing1BeginTime = (DateTime?)info.GetValue("Processing1BeginTime", typeof(DateTime?));
            Processing2BeginTime = (DateTime?)info.GetValue("Processing2BeginTime", typeof(DateTime?));
            Processing3BeginTime = (DateTime?)info.GetValue("Processing3BeginTime", typeof(DateTime?));
            Processing4BeginTime = (DateTime?)info.GetValue("Processing4BeginTime", typeof(DateTime?));
            ProcessingCompleteTime = (DateTime?)info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
            ServeTime = (DateTime?) info.GetValue("ServeTime", typeof(DateTime?));
            // The status type is qualified with the alias because this file imports no Kitchen
            // namespace from IxteMexApiV7. It is stored and restored as that enum type.
            ProcessingStatus = (IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus)info.GetValue("ProcessingStatus", typeof(IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus));
            CookingTime = (TimeSpan?)info.GetValue("CookingTime", typeof(TimeSpan?));
            IsSeparate = (bool)info.GetValue("IsSeparate", typeof(bool));
            BaseOrderModifierId = (Guid)info.GetValue("BaseOrderModifierId", typeof(Guid));
        }

        /// <summary>
        /// LinkDemand checks, when the call is linked, that the immediate caller holds the
        /// SerializationFormatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Amount", Amount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("Deleted", Deleted);
            info.AddValue("EstimatedCookingBeginTime", EstimatedCookingBeginTime);
            info.AddValue("Processing1BeginTime", Processing1BeginTime);
            info.AddValue("Processing2BeginTime", Processing2BeginTime);
            info.AddValue("Processing3BeginTime", Processing3BeginTime);
            info.AddValue("Processing4BeginTime", Processing4BeginTime);
            info.AddValue("ProcessingCompleteTime", ProcessingCompleteTime);
            info.AddValue("ServeTime", ServeTime);
            info.AddValue("ProcessingStatus", ProcessingStatus);
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("IsSeparate", IsSeparate);
            info.AddValue("BaseOrderModifierId", BaseOrderModifierId);
        }

        /// <summary>
        /// Forwards to base.Id, so the interface reports the same identity that is written under
        /// "Id".
        /// </summary>
        Guid IEntity.Id
        {
            get { return base.Id; }
        }
    }
}
