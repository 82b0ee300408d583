/*
 * Describes an outside courier by name, phone and comment, all free strings with no checks. It has
 * no id, and its serialization pair writes and reads the three strings under keys equal to the
 * property names.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Brd
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using System;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;

	[Serializable]
	internal sealed class ExternalCourier: IExternalCourier
	{
		public ExternalCourier()
		{
		}
		
		public String Name { get; set; }
		
		public String Phone { get; set; }
		
		public String Comment { get; set; }

		/// <summary>
		/// Reads the keys that GetObjectData writes. Renaming a property while keeping its key
		/// leaves old streams readable, but changing a key string breaks them.
		/// </summary>
		private ExternalCourier(SerializationInfo info, StreamingContext context)
		{
			Name = (String)info.GetValue("Name", typeof(String));
			Phone = (String)info.GetValue("Phone", typeof(String));
			Comment = (String)info.GetValue("Comment", typeof(String));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null) { throw new ArgumentNullException("info"); }
			
			info.AddValue("Name", Name);
			info.AddValue("Phone", Phone);
			info.AddValue("Comment", Comment);
		}
	}
}
