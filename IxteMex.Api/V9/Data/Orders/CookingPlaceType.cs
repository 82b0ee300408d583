/*
 * Holds a cooking place type's id and name and saves and restores both through custom
 * ISerializable. GetObjectData writes the "Id" and "Name" keys, and the private constructor reads
 * the same keys back and passes the id to the Entity base.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Data.Orders
{
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using IxteMex.Api.Data;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Orders;

	[System.Serializable]
	sealed class CookingPlaceType : Entity, ICookingPlaceType, ISerializable
	{
		public CookingPlaceType(System.Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		#region Serialization

		/// <summary>
		/// The key names here must match GetObjectData exactly, or deserialization fails.
		/// </summary>
		private CookingPlaceType(SerializationInfo info, StreamingContext context)
			: base((System.Guid) info.GetValue("Id", typeof(System.Guid)))
		{
			Name = (string) info.GetValue("Name", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new System.ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}

		#endregion

		System.Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
