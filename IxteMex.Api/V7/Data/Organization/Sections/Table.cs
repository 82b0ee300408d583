/*
 * Represents a table in a restaurant section: its number, name, seating capacity, active flag and
 * owning section, plus the entity Id. The values round-trip through name-keyed serialization, and
 * the private constructor reads back the six keys that GetObjectData writes.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;

namespace IxteMex.Api.V7.Data.Organization.Sections
{
    [Serializable]
    sealed class Table : Entity, ITable, ISerializable
    {
        Table() : base(Guid.Empty)
        {
        }

        public Table(Guid id) : base(id)
        {
        }

        public int Number { get; set; }
        public string Name { get; set; }
        public int SeatingCapacity { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// Points back to the owning section, whose Tables list holds this table in turn. The
        /// formatter records each object once, so this cycle is written without repeating the
        /// section.
        /// </summary>
        public IRestaurantSection RestaurantSection { get; set; }

        Table(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue(nameof(Id), typeof (Guid)))
        {
            Number = (int) info.GetValue(nameof(Number), typeof (int));
            Name = (string) info.GetValue(nameof(Name), typeof (string));
            // SeatingCapacity is read as a boxed int and unboxed, so a value of any other type
            // under this key makes the cast throw.
            SeatingCapacity = (int) info.GetValue(nameof(SeatingCapacity), typeof (int));
            IsActive = (bool) info.GetValue(nameof(IsActive), typeof (bool));
            RestaurantSection = (IRestaurantSection) info.GetValue(nameof(RestaurantSection), typeof (IRestaurantSection));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Number), Number);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(SeatingCapacity), SeatingCapacity);
            info.AddValue(nameof(IsActive), IsActive);
            info.AddValue(nameof(RestaurantSection), RestaurantSection);
        }

        Guid IEntity.Id => Id;
    }
}
