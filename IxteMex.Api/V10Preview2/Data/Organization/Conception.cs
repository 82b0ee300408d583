/*
 * Carries a conception's name and code on top of the Entity identity and makes it serializable
 * through ISerializable. GetObjectData stores Id, Name and Code. The private constructor reads Id
 * first, because it must be handed to the base constructor before the body runs, and then restores
 * the two strings.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Brarovo.Framework.Common;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview2.Data.Organization
{
    using IxteMexApiV10::IxteMex.Api;
	[Serializable]
	internal sealed class Conception : Entity, IConception, ISerializable
	{
		#region Public properties

		public string Name { get; set; }

		public string Code { get; set; }

		#endregion

		#region Constructors

		public Conception(Guid id)
			: base(id)
		{ }

		#endregion

		#region ISerializable implementation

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
		/// A payload lacking any of the three keys makes GetValue throw, so renaming a key here or
		/// above breaks reading data written earlier.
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
