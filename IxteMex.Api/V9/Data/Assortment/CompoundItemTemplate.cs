/*
 * Holds a named compound item template with a combining flag and a product scale, identified by
 * the Id from the shared Entity base. The Id is stored under "Id" next to the other values, so it
 * survives a serialization round trip.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V9.Data.Assortment
{
	[Serializable]
	sealed class CompoundItemTemplate : IxteMex.Api.Data.Entity, ICompoundItemTemplate, ISerializable
	{
		public CompoundItemTemplate(Guid id) : base(id)
		{
		}

		public string Name { get; set; }

		public bool AllowProductsCombining { get; set; }

		public IProductScale Scale { get; set; }

		/// <summary>
		/// The Id must be read inside the base-constructor call because the base type receives it
		/// only through its constructor.
		/// </summary>
		CompoundItemTemplate(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
		{
			Name = (string) info.GetValue("Name", typeof (String));
			AllowProductsCombining = (bool) info.GetValue("AllowProductsCombining", typeof (Boolean));
			Scale = (IProductScale) info.GetValue("Scale", typeof (IProductScale));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("AllowProductsCombining", AllowProductsCombining);
			info.AddValue("Scale", Scale);
		}

		/// <summary>
		/// The explicit IEntity.Id returns the base Id, so callers holding the interface see the
		/// same value.
		/// </summary>
		Guid IEntity.Id { get { return this.Id; } }
	}
}
