extern alias IxteMexApiV6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Brd;

namespace IxteMex.Api.V6.Data.Brd
{
	/// <summary>
	/// A client's phone as V7 plug-ins read it (V8's Data/Brd/Phone in V7's contract): its number and whether it is
	/// the main one.
	/// </summary>
	[Serializable]
	internal sealed class Phone : IPhone, ISerializable
	{
		public Phone()
		{
		}

		public String Value { get; set; }

		public Boolean IsMain { get; set; }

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
