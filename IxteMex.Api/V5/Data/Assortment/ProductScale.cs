/*
 * Stores a product scale as a Guid-identified entity with a name and a default size, and supports
 * .NET runtime serialization by writing and reading the same three keys.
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
	internal sealed class ProductScale : IxteMex.Api.Data.Entity, IProductScale, ISerializable
	{
		#region construction

		public ProductScale(Guid id)
			: base(id)
		{ }

		#endregion

		#region implementation of IProductScale

		public String Name { get; set; }

		/// <summary>
		/// Stored by reference in GetObjectData, so the formatter writes the referenced size object
		/// along with the scale, and that object must itself be serializable. A null DefaultSize is
		/// written and read back as null.
		/// </summary>
		public IProductSize DefaultSize { get; set; }

		#endregion

		#region implementation of ISerializable

		private ProductScale(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			DefaultSize = (IProductSize)info.GetValue("DefaultSize", typeof(IProductSize));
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
			info.AddValue("DefaultSize", DefaultSize);
		}
		#endregion
	}
}
