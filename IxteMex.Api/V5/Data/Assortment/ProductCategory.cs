/*
 * Stores a product category as a Guid-identified entity with only a name, and round-trips Id and
 * Name through .NET runtime serialization under keys of the same names.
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
	internal sealed class ProductCategory : IxteMex.Api.Data.Entity, IProductCategory, ISerializable
	{
		#region construction

		public ProductCategory(Guid id)
			: base(id)
		{ }

		#endregion

		#region implementation of IProductCategory

		public String Name { get; set; }

		#endregion

		#region implementation of ISerializable

		/// <summary>
		/// Reads Id first to pass it to the base constructor, then Name. A null Name written by
		/// GetObjectData comes back as null.
		/// </summary>
		private ProductCategory(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
		}
		
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
		}
		#endregion
	}
}
