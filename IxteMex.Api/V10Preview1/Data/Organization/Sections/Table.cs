/*
 * Represents a table entity with a number, a name, a seating capacity, an active flag and its
 * section, identified by the Entity Guid. The private constructor passes the stored "Id" to the
 * base constructor and then restores the five properties that GetObjectData writes.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V10Preview1.Data.Organization.Sections
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class Table : Entity, ITable
    {
        public Table(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Number and SeatingCapacity are unchecked ints. Nothing here keeps numbers unique within
        /// a section or keeps capacity above zero.
        /// </summary>
        public int Number { get; set; }

        public string Name { get; set; }

        public int SeatingCapacity { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// The section is held as an object, so serializing a table also serializes its section and
        /// whatever that section references.
        /// </summary>
        public IRestaurantSection RestaurantSection { get; set; }

        #region Serialization

        private Table(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof (Guid)))
        {
            Number = (int) info.GetValue("Number", typeof (int));
            Name = (string) info.GetValue("Name", typeof (string));
            SeatingCapacity = (int) info.GetValue("SeatingCapacity", typeof (int));
            // IsActive must be present in the stream, because GetValue throws
            // SerializationException when the key is missing.
            IsActive = (bool) info.GetValue("IsActive", typeof (bool));
            RestaurantSection = (IRestaurantSection) info.GetValue("RestaurantSection", typeof (IRestaurantSection));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("Name", Name);
            info.AddValue("SeatingCapacity", SeatingCapacity);
            info.AddValue("IsActive", IsActive);
            info.AddValue("RestaurantSection", RestaurantSection);
        }

        #endregion
    }
}
