/*
 * An entity for one table in a section: its number, name, seating capacity, active flag and the
 * section it belongs to. Serialization stores the base Id and these five properties by key. The Id
 * is restored through the Entity constructor before the rest.
 */
extern alias IxteMexApiV9;
using System;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V9.Data.Organization.Sections
{
    [Serializable]
	internal sealed class Table : Entity, ITable, ISerializable, IEntity
    {
		public Table(Guid id) : base(id) {}

		public int Number {get; set;}

        public string Name {get; set;}

        public int SeatingCapacity {get; set;}

        public bool IsActive { get; set; }
        
        public IRestaurantSection RestaurantSection { get; set; }

        #region Serialization

        private Table(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Number = (int)info.GetValue("Number", typeof(int));
			Name = (string)info.GetValue("Name", typeof(string));
			// Number and SeatingCapacity are plain ints with no range check here, so zero or
			// negative values round-trip unchanged.
			SeatingCapacity = (int)info.GetValue("SeatingCapacity", typeof(int));
			IsActive = (bool)info.GetValue("IsActive", typeof(bool));
			// The owning section is serialized as an object, not as an id, so deserializing a
			// table also restores the section object it points to.
			RestaurantSection = (IRestaurantSection)info.GetValue("RestaurantSection", typeof(IRestaurantSection));
		}

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Number", Number);
			info.AddValue("Name", Name);
			info.AddValue("SeatingCapacity", SeatingCapacity);
            info.AddValue("IsActive", IsActive);
			info.AddValue("RestaurantSection", RestaurantSection);
		}

        #endregion

        private Table() : base(Guid.Empty) { }

		Guid IEntity.Id => Id;
    }
}
