/*
 * Holds a table's number, name, seating capacity, active flag and owning section, keyed by a Guid,
 * and serializes them through ISerializable. The section is stored as an object reference, so
 * serializing a table also serializes its whole section, including the objects that section refers
 * to.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Organization.Sections
{
	/// <summary>Столик</summary>
	[Serializable]
	internal sealed class Table : Api.Data.Entity, ITable, ISerializable
	{
		public Table(Guid id) : base(id) {}

		/// <summary>Номер</summary>
		public int Number { get; set; }
		/// <summary>Название</summary>
		public string Name { get; set; }
		/// <summary>Вместимость</summary>
		public int SeatingCapacity { get; set; }
		/// <summary>Активен</summary>
		public bool IsActive { get; set; }
		
		/// <summary>
		/// Reference to the owning section. If it is left unset it stays null, and it is written
		/// and read back as null.
		/// </summary>
		public IRestaurantSection RestaurantSection { get; set; }

		/// <summary>
		/// Reads back the Id plus the same five keys that GetObjectData writes; a missing key makes
		/// GetValue throw.
		/// </summary>
		private Table(SerializationInfo info, StreamingContext context) : base( (Guid) info.GetValue("Id", typeof(Guid))
			) {
			Number = (int) info.GetValue("Number", typeof(int));
			Name = (string) info.GetValue("Name", typeof(string));
			SeatingCapacity = (int) info.GetValue("SeatingCapacity", typeof(int));
			IsActive = (bool) info.GetValue("IsActive", typeof(bool));
			RestaurantSection = (IRestaurantSection) info.GetValue("RestaurantSection", typeof(IRestaurantSection));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) {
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
		/// IEntity Implementation
		/// </summary>
		Guid IEntity.Id => Id;
	}
}
