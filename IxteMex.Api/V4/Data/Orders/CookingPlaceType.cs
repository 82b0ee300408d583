/*
 * Carries an identifier and a name across .NET runtime serialization: GetObjectData writes each
 * property under a fixed key, and the private constructor reads those same keys back, so a round
 * trip restores both values. The extern alias brings in the aliased assembly's namespace, which
 * has the same name as this one.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class CookingPlaceType : ICookingPlaceType, ISerializable
    {
        public CookingPlaceType() { }

        public Guid Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private CookingPlaceType(SerializationInfo info, StreamingContext context)
        {
            // Lookup is by key, not by position, so these names must stay identical to the ones
            // written below. An absent key makes GetValue throw.
            Id = (Guid)info.GetValue("Id", typeof(Guid));
            Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }
    }
}
