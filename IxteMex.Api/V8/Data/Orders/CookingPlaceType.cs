/*
 * Gives an entity identified by a Guid a Name and carries both through .NET runtime serialization.
 * GetObjectData writes Id and Name under fixed keys, and the private constructor reads the same
 * keys back, passing Id to the Entity base before it sets Name.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    internal sealed class CookingPlaceType : Entity, ICookingPlaceType, ISerializable
    {
        #region Construction

        public CookingPlaceType(Guid id)
            : base(id)
        {
        }

        #endregion

        #region Public properties

        public String Name { get; set; }

        #endregion

        #region Serialization

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        /// <summary>
        /// A formatter finds this private constructor by its signature. Id is read inside the base
        /// call, and a missing Id or Name key makes GetValue throw SerializationException; a stored
        /// null Name comes back as null.
        /// </summary>
        private CookingPlaceType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (String)info.GetValue("Name", typeof(String));
        }

        #endregion
    }
}
