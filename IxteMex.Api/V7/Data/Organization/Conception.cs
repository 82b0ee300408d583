/*
 * Holds a conception entity's name and code alongside the Id from its Entity base, and saves and
 * restores all three through runtime serialization.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using JetBrains.Annotations;

using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Exceptions;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Organization
{
	[Serializable]
	internal sealed class Conception: IxteMex.Api.Data.Entity, IConception, ISerializable
	{
		public Conception(Guid id) : base(id)
		{
		}

		[UsedImplicitly]
		public string Name { get; set; }

		[UsedImplicitly]
		public string Code { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("Id", Id);
			info.AddValue("Name", Name);
			info.AddValue("Code", Code);
		}

		/// <summary>
		/// The Id has to be read in the base call, before the body runs, because the Entity base
		/// constructor is where it is set.
		/// </summary>
		private Conception(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Code = (string)info.GetValue("Code", typeof(string));
		}
	}
}
