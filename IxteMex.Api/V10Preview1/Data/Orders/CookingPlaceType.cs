/*
 * Represents a cooking place type as an Entity with a Guid id and a settable Name, and serializes
 * both by hand: GetObjectData writes them under the keys "Id" and "Name", and the private
 * constructor reads those same keys back.
 */
extern alias IxteMexApiV10Preview1;
// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	#region Usings

	using System;
	using System.Data;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
	using Brarovo.Data;
	using IxteMex.Api.Data;

	#endregion

	[Serializable]
	internal sealed class CookingPlaceType : Entity, ICookingPlaceType, ISerializable
	{
		public CookingPlaceType(Guid id) : base(id) { }

		#region Serializable

		public string Name { get; set; }

		#endregion

		#region Serialization
		/// <summary>
		/// The id has to be read inside the base call because the Entity constructor runs before
		/// Name is assigned; a missing key makes GetValue throw SerializationException.
		/// </summary>
		private CookingPlaceType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid))) {
			Name = (string)info.GetValue("Name", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context) {
			if (info == null) {
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}
		#endregion
		Guid IEntity.Id => base.Id;
	}
}
