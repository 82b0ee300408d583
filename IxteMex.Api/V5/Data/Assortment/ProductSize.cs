/*
 * Stores a product size as a Guid-identified entity with a display name, a kitchen name and a menu
 * index, and round-trips all of them through .NET runtime serialization.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Assortment
{
	[Serializable]
	internal sealed class ProductSize : IxteMex.Api.Data.Entity, IProductSize, ISerializable
	{
		#region construction

		public ProductSize(Guid id)
			: base(id)
		{ }

		#endregion

		#region implementation of IProductSize

		public String Name { get; set; }

		public String KitchenName { get; set; }

		public Int32 MenuIndex { get; set; }

		#endregion

		#region implementation of ISerializable

		/// <summary>
		/// Deserialization constructor used by the formatter. It reads keys by name, so their order
		/// here need not match GetObjectData, but every name must match.
		/// </summary>
		private ProductSize(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			KitchenName = (String)info.GetValue("KitchenName", typeof(String));
			MenuIndex = (Int32)info.GetValue("MenuIndex", typeof(Int32));
		}

		/// <summary>
		/// Rejects a null info before writing anything. The keys written here are exactly the ones
		/// the private constructor expects.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("KitchenName", KitchenName);
			info.AddValue("MenuIndex", MenuIndex);
		}
		#endregion
	}
}
