/*
 * Represents a product scale entity with a name and a default size, serialized by key through
 * GetObjectData and the private constructor.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment
{
	[Serializable]
	internal sealed class ProductScale : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.IProductScale, ISerializable {
		public string Name { get; set; }
		/// <summary>
		/// DefaultSize is an object reference, so serializing a scale also serializes the
		/// referenced size, which must itself be serializable; the ProductSize class in this
		/// namespace is.
		/// </summary>
		public IxteMex.Api.Data.Assortment.IProductSize DefaultSize { get; set; }
		public ProductScale(global::System.Guid id) : base(id) {
		}

		/// <summary>
		/// The Id is read in the base call, before Name and DefaultSize are restored.
		/// </summary>
		private ProductScale(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			DefaultSize = (IxteMex.Api.Data.Assortment.IProductSize)info.GetValue("DefaultSize", typeof(IxteMex.Api.Data.Assortment.IProductSize));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("DefaultSize", DefaultSize);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
