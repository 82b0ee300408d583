/*
 * Holds one phone number string with a main flag, and serializes both values under their property
 * names.
 */
using System;
using System.Runtime.Serialization;

using IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V10.Data.Brd
{
	[Serializable]
	internal sealed class Phone : IPhone, ISerializable
	{
        public Phone()
        {
		}
		
		public string Value
		{
			get;
			set;
		}
		
		/// <summary>
		/// Like Email.IsMain, this flag belongs to each item and is not checked against the other
		/// phones.
		/// </summary>
		public bool IsMain
		{
			get;
			set;
		}

		/// <summary>
		/// Constructor used only by the formatter. It reads the two keys written in GetObjectData
		/// and throws SerializationException if either is missing.
		/// </summary>
		private Phone(SerializationInfo info, StreamingContext context)
		{
			Value = (string)info.GetValue("Value", typeof(string));
			IsMain = (bool)info.GetValue("IsMain", typeof(bool));
		}
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new System.ArgumentNullException("info");
			info.AddValue("Value", this.Value);
			info.AddValue("IsMain", this.IsMain);
		}
	}
}
