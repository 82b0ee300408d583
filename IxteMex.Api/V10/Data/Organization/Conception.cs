/*
 * Named, coded entity identified by the Guid it passes to the shared Entity base, with
 * hand-written serialization that stores Id beside Name and Code.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10.Data.Organization
{
	using Entity = IxteMex.Api.Data.Entity;

	[Serializable]
	sealed class Conception : Entity, IConception
	{
		public Conception(Guid id)
			: base(id)
		{
		}

		public string Name { get; set; }
		public string Code { get; set; }

		#region Serialization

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
		/// Id is read in the base-constructor call because the base needs it before the body runs.
		/// Every key here must match one written by GetObjectData, or the lookup throws.
		/// </summary>
		private Conception(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			Name = (string)info.GetValue("Name", typeof(string));
			Code = (string)info.GetValue("Code", typeof(string));
		}

		#endregion
	}
}
