/*
 * Describes a discount type by its name and eight boolean flags, covering its deleted and active
 * state and the ways it may be applied, as a serializable entity keyed by a Guid. GetObjectData
 * writes Id, Name and every flag under keys equal to the property names. The private constructor
 * reads them back and takes Id in its base call, because the Entity base constructor needs it
 * before the body runs.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    sealed class DiscountType : Entity, IDiscountType, ISerializable
    {
        public string Name { get; set; }

        public bool Deleted { get; set; }

        public bool IsActive { get; set; }

        public bool IsAutomatic { get; set; }

        public bool CanApplyManually { get; set; }

        public bool CanApplyByCardNumber { get; set; }

        public bool DiscountByFlexibleSum { get; set; }

        public bool CanApplyByDiscountCard { get; set; }

        public bool CanApplySelectively { get; set; }

        public DiscountType(Guid id) : base(id) { }

        /// <summary>
        /// Этот конструктор требуется для внутренней десериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        DiscountType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Every key read here must have a matching AddValue in GetObjectData, because a
            // missing key makes GetValue throw SerializationException, so a new property needs
            // both a write and a read.
            Name = (string)info.GetValue("Name", typeof(string));
            // Each bool is unboxed by the cast, so its key must have been written from a bool. The
            // flags are independent, and no combination among them is enforced, so Deleted and
            // IsActive can both be true.
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            IsAutomatic = (bool)info.GetValue("IsAutomatic", typeof(bool));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
            CanApplyByCardNumber = (bool)info.GetValue("CanApplyByCardNumber", typeof(bool));
            DiscountByFlexibleSum = (bool)info.GetValue("DiscountByFlexibleSum", typeof(bool));
            CanApplyByDiscountCard = (bool)info.GetValue("CanApplyByDiscountCard", typeof(bool));
            CanApplySelectively = (bool)info.GetValue("CanApplySelectively", typeof(bool));
        }

        /// <summary>
        /// Этот метод требуется для внутренней сериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
         Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // SerializationInfo looks values up by name, so the order of these calls need not
            // match the order of reads in the constructor.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("IsActive", IsActive);
            info.AddValue("IsAutomatic", IsAutomatic);
            info.AddValue("CanApplyManually", CanApplyManually);
            info.AddValue("CanApplyByCardNumber", CanApplyByCardNumber);
            info.AddValue("DiscountByFlexibleSum", DiscountByFlexibleSum);
            info.AddValue("CanApplyByDiscountCard", CanApplyByDiscountCard);
            info.AddValue("CanApplySelectively", CanApplySelectively);
        }
    }
}
