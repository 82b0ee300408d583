/*
 * Serializes a city entity. During deserialization the Id goes to the Entity base constructor, and
 * Name and IsActive follow under matching keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Brd;
using IxteMexApiV6::IxteMex.Api.V6;
#region Using directives

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

#endregion

namespace IxteMex.Api.V6.Data.Brd
{
    [Serializable]
    internal sealed class City : Entity, ICity, ISerializable
    {
		public City(Guid id)
			: base(id)
        {
        }

        public string Name { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Id is read inside the base-constructor call because the base must receive it before the
        /// body runs; a missing Id key throws before any other field is touched.
        /// </summary>
        private City(SerializationInfo info, StreamingContext context)
            : base(((Guid)(info.GetValue("Id", typeof(Guid)))))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
        }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("IsActive", IsActive);
		}
    }
}
