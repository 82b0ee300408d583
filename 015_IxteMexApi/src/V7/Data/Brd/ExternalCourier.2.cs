/*
 * Holds a courier's name, phone and comment as a serializable V7 data object. GetObjectData writes
 * all three strings under fixed keys, and the private constructor that serialization calls reads
 * them back under the same keys.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV7::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V7.Data.Brd
{
	[Serializable]
	internal sealed class ExternalCourier : IExternalCourier, ISerializable
	{
		public ExternalCourier()
		{
		}
		public string Name { get; set; }

		public string Phone { get; set; }

		public string Comment { get; set; }

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if(info == null)
				throw new ArgumentNullException(nameof(info));
			info.AddValue("Name", Name);
			info.AddValue("Phone", Phone);
			info.AddValue("Comment", Comment);
		}

		/// <summary>
		/// The key names here must match the ones written in GetObjectData, because GetValue throws
		/// when a key is missing.
		/// </summary>
		private ExternalCourier(SerializationInfo info, StreamingContext context)
		{
			this.Name = (string)info.GetValue("Name", typeof(string));
			this.Phone = (string)info.GetValue("Phone", typeof(string));
			this.Comment = (string)info.GetValue("Comment", typeof(string));
		}
	}
}
