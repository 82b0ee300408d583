/*
 * Describes a dining table: a number, a name, seating capacity, an active flag and a link back to
 * its restaurant section. These are serialized through ISerializable, with Id passed to the base
 * Entity first.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V8.Data.Organization.Sections
{
    [Serializable]
    internal sealed class Table : IxteMex.Api.Data.Entity, ITable, ISerializable, IEntity
    {
        private Table()
            : base(Guid.Empty)
        {
        }

        public Table(Guid id)
            : base(id)
        {
        }

        public int Number { get; set; }

        public string Name { get; set; }

        public int SeatingCapacity { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// Back-reference to the owning section, whose Tables list in turn holds tables, so the two
        /// types point at each other within one serialized graph.
        /// </summary>
        public IRestaurantSection RestaurantSection { get; set; }

        /// <summary>
        /// Reads the same six keys GetObjectData writes; GetValue converts each stored value to the
        /// requested type, and a value it cannot convert makes it throw.
        /// </summary>
        private Table(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Number = (int)info.GetValue("Number", typeof(int));
            Name = (string)info.GetValue("Name", typeof(string));
            SeatingCapacity = (int)info.GetValue("SeatingCapacity", typeof(int));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            RestaurantSection = (IRestaurantSection)info.GetValue("RestaurantSection", typeof(IRestaurantSection));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Number", Number);
            info.AddValue("Name", Name);
            info.AddValue("SeatingCapacity", SeatingCapacity);
            info.AddValue("IsActive", IsActive);
            info.AddValue("RestaurantSection", RestaurantSection);
        }

        /// <summary>
        /// Explicit IEntity member returning the Id the base Entity was built with.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
