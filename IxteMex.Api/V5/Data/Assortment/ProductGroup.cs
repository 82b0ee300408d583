/*
 * Stores a product group as a Guid-identified entity with a name and a menu index. It round-trips
 * Id, Name and MenuIndex through .NET runtime serialization, using matching keys in GetObjectData
 * and the private constructor.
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
	internal sealed class ProductGroup : IxteMex.Api.Data.Entity, IProductGroup, ISerializable
	{
		#region construction

		public ProductGroup(Guid id)
			: base(id)
		{ }

		#endregion

		#region implementation of IProductGroup

		public String Name { get; set; }

		/// <summary>
		/// A plain Int32 with no range check here, so any value, including a negative one, is
		/// stored and restored unchanged.
		/// </summary>
		public Int32 MenuIndex { get; set; }

		#endregion

		#region implementation of ISerializable

		private ProductGroup(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			MenuIndex = (Int32)info.GetValue("MenuIndex", typeof(Int32));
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
			info.AddValue("MenuIndex", MenuIndex);
		}
		#endregion
	}
}
