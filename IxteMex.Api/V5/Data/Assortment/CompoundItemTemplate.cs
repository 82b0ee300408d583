/*
 * Holds a compound item template as a Guid-identified entity with a name, a combining flag and a
 * scale, and lets it round-trip through .NET runtime serialization. GetObjectData writes each
 * value under a string key, and the private constructor reads the same keys back, so a key renamed
 * in one method must be renamed in the other.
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
	internal sealed class CompoundItemTemplate : IxteMex.Api.Data.Entity, ICompoundItemTemplate, ISerializable
	{
		#region construction

		public CompoundItemTemplate(Guid id)
			: base(id)
		{ }


		#endregion

		#region implementation of ICompoundItemTemplate

		public String Name { get; set; }

		public Boolean AllowProductsCombining { get; set; }

		public IProductScale Scale { get; set; }

		#endregion

		#region implementation of ISerializable

		/// <summary>
		/// Called by the formatter during deserialization. Id is read first because the base
		/// constructor needs it, and GetValue throws if any key is missing.
		/// </summary>
		private CompoundItemTemplate(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (String)info.GetValue("Name", typeof(String));
			AllowProductsCombining = (Boolean)info.GetValue("AllowProductsCombining", typeof(Boolean));
			Scale = (IProductScale)info.GetValue("Scale", typeof(IProductScale));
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
			info.AddValue("AllowProductsCombining", AllowProductsCombining);
			info.AddValue("Scale", Scale);
		}
		#endregion
	}
}
