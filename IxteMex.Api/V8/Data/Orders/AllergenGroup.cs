/*
 * Carries an allergen group's code and name as a serializable data object implementing an
 * interface from the aliased assembly. The formatter writes both properties through GetObjectData
 * and rebuilds them through the private constructor, so the two must use the same key names.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    sealed class AllergenGroup : IAllergenGroup, ISerializable
    {
        public AllergenGroup() { }

        public string Code { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Этот конструктор требуется для внутренней десериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        AllergenGroup(SerializationInfo info, StreamingContext context)
        {
            // Each key here must match one written in GetObjectData, because GetValue throws
            // SerializationException when a key is absent; renaming only one side breaks
            // deserialization.
            Code = (string)info.GetValue("Code", typeof(string));
            Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <summary>
        /// Этот метод требуется для внутренней сериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Code", Code);
            info.AddValue("Name", Name);
        }
    }
}
