/*
 * Holds a cooking place's id and name, and round-trips both through the runtime serialization
 * formatter. GetObjectData writes them under the keys "Id" and "Name", and the private constructor
 * reads those same keys back.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Orders
{
	/// <summary>
	/// Тип приготовления (цеха).
	/// </summary>
	[Serializable]
    internal sealed class CookingPlaceType : ICookingPlaceType, System.Runtime.Serialization.ISerializable
	{
		public CookingPlaceType()
		{
		}

		/// <summary>
		/// Идентификатор цеха.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Название цеха.
		/// </summary>
		public string Name { get; set; }
		
		/// <summary>
		/// The formatter calls this on deserialization. GetValue throws if a key is absent, so
		/// these key strings must stay identical to the ones written in GetObjectData.
		/// </summary>
		private CookingPlaceType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			Id = (Guid)info.GetValue("Id", typeof(Guid));
			Name = (string)info.GetValue("Name", typeof(string));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			if (info == null)
                throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}
	}
}
