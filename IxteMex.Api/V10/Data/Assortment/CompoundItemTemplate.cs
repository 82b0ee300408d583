/*
 * Holds a named template with a product scale and a flag for combining products, serialized as an
 * entity. GetObjectData writes Id, Name, the flag and Scale under fixed keys, and the private
 * constructor reads them back by the same names. The Id goes to the base Entity constructor first.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.V10.Data.Assortment
{
	[Serializable]
	internal sealed class CompoundItemTemplate : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Assortment.ICompoundItemTemplate, ISerializable {
		public string Name { get; set; }
		public bool AllowProductsCombining { get; set; }
		public IxteMex.Api.Data.Assortment.IProductScale Scale { get; set; }
		public CompoundItemTemplate(global::System.Guid id) : base(id) {
		}

		private CompoundItemTemplate(SerializationInfo info, StreamingContext context) : base((global::System.Guid) info.GetValue("Id", typeof(global::System.Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			AllowProductsCombining = (bool)info.GetValue("AllowProductsCombining", typeof(bool));
			Scale = (IxteMex.Api.Data.Assortment.IProductScale)info.GetValue("Scale", typeof(IxteMex.Api.Data.Assortment.IProductScale));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null) throw new ArgumentNullException("info");
			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("AllowProductsCombining", AllowProductsCombining);
			// Scale is written as an object reference, so the formatter serializes the referenced
			// scale as well, and that object must itself be serializable.
			info.AddValue("Scale", Scale);
		}

		Guid IEntity.Id
		{
			get { return base.Id; }
		}
	}
}
