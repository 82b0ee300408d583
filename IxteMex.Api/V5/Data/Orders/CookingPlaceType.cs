/*
 * Carries an identifier and a name behind the ICookingPlaceType interface and round-trips both
 * through .NET runtime serialization. GetObjectData writes them under the keys "Id" and "Name",
 * and the private constructor reads the same keys back. The extern alias lets the interface come
 * from the aliased assembly while this class lives in a namespace of the same name.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V5.Data.Orders
{
    [Serializable]
    internal sealed class CookingPlaceType : ICookingPlaceType, ISerializable
    {
        public CookingPlaceType() { }

        #region ICookingPlaceType Members

        public Guid Id { get; set; }

        public string Name { get; set; }

        #endregion

        #region ISerializable Members

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        private CookingPlaceType(SerializationInfo info, StreamingContext context)
        {
            Id = (Guid) info.GetValue("Id", typeof (Guid));
            Name = (string) info.GetValue("Name", typeof (string));
        }

        #endregion
    }
}
