/*
 * Holds a price category's name, code, deleted flag and manual-application flag as a serializable
 * entity keyed by a Guid. GetObjectData writes the Id and the four properties. The private
 * constructor reads the Id inside its base call to Entity, then assigns the rest from the same
 * keys.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    sealed class PriceCategory : Entity, IPriceCategory, ISerializable
    {
        public string Name { get; set; }

        public bool Deleted { get; set; }

        public string Code { get; set; }

        public bool CanApplyManually { get; set; }

        /// <summary>
        /// Ordinary construction takes only the Id, so the other properties stay null or false
        /// until they are set.
        /// </summary>
        public PriceCategory(Guid id): base(id) { }

        /// <summary>
        /// Этот конструктор требуется для внутренней десериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        PriceCategory(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            Code = (string)info.GetValue("Code", typeof(string));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
        }

        /// <summary>
        /// Этот метод требуется для внутренней сериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Without this key, the deserialization constructor's base call would throw before any
            // property is restored.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("Code", Code);
            info.AddValue("CanApplyManually", CanApplyManually);
        }
    }
}
