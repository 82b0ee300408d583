extern alias IxteMexApiV5;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV5::IxteMex.Api.V5.Data.Brd;

namespace IxteMex.Api.V5.Data.Brd
{
	/// <summary>
	/// V5's projection of a client's phone, as V7's Phone (written for V5's Projector, which builds it).
	/// </summary>
	[Serializable]
	internal sealed class Phone : IPhone, ISerializable
	{
		public Phone()
		{
		}

		public string Value { get; set; }

		public bool IsMain { get; set; }

		private Phone(SerializationInfo info, StreamingContext context)
		{
			Value = (string)info.GetValue("Value", typeof(string));
			IsMain = (bool)info.GetValue("IsMain", typeof(bool));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			info.AddValue("Value", Value);
			info.AddValue("IsMain", IsMain);
		}
	}
}
