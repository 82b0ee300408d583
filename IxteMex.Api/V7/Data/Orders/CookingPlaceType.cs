extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
#pragma warning disable CS0612 // Тип или член устарел
	internal sealed class CookingPlaceType : ICookingPlaceType, ISerializable
#pragma warning restore CS0612 // Тип или член устарел
	{
		public CookingPlaceType() { }

		public Guid Id { get; set; }
		public string Name { get; set; }
		
		private CookingPlaceType(SerializationInfo info, StreamingContext context)
		{
			Id = (Guid)info.GetValue("Id", typeof(Guid));
			Name = (string)info.GetValue("Name", typeof(string));
		}
				
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}
	}
}
